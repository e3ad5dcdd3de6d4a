/*
 * A unit name of the Units table, keyed by Id.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("Units")]
    public class Unit {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
