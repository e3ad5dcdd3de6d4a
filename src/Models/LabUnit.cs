/*
 * Links a lab to one of its units; Name is never stored in the table.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("LabUnits")]
    public class LabUnit {
        public int Id { get; set; }
        public int LabId { get; set; }
        public int UnitId { get; set; }

        [Ignore]
        public string Name { get; set; }
    }
}
