/*
 * SQLite link row from the DrugCancerTypes table, joining an Immunotherapy id to a CancerType id.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("DrugCancerTypes")]
    public class ImmunotherapyCancer {
        public int Id { get; set; }
        public int ImmunotherapyId { get; set; }
        public int IOCancerTypeId { get; set; }
    }
}
