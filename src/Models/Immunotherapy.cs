/*
 * SQLite row model for the Immunotherapies table: a drug's generic and brand names.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("Immunotherapies")]
    public class Immunotherapy {
        public int Id { get; set; }
        public string GenericName { get; set; }
        public string BrandName { get; set; }
    }
}
