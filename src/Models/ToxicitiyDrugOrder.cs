/*
 * Gives a toxicity's position, Ordinal, for one immunotherapy; stored in ToxicityDrugOrders.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("ToxicityDrugOrders")]
    public class ToxicitiyDrugOrder {
        public int Id { get; set; }
        public int ImmunotherapyId { get; set; }
        public int ToxicityId { get; set; }
        public int Ordinal { get; set; }
    }
}
