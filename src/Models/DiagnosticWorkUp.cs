/*
 * SQLite row model for the DiagnosticWorkUps table: one text entry for a toxicity, carrying an
 * Ordinal value.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("DiagnosticWorkUps")]
    public class DiagnosticWorkUp {
        public int Id { get; set; }
        public int ToxicityId { get; set; }
        public int Ordinal { get; set; }
        public string Text { get; set; }
    }
}
