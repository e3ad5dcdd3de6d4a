/*
 * SQLite row model for the AdditionalConsiderations table: free text linked to one toxicity
 * through ToxicityId.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("AdditionalConsiderations")]
    public class AdditionalConsideration {
        public int Id { get; set; }
        public int ToxicityId { get; set; }
        public string Text { get; set; }
    }
}
