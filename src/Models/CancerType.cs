/*
 * SQLite row model for the IOCancerTypes table: a cancer type's name and code.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("IOCancerTypes")]
    public class CancerType {
        public int Id { get; set; }
        public string Name { get; set; }
        public string NciCode { get; set; }
    }
}
