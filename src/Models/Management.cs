/*
 * One management text of the Managements table, tied to a grade.
 */
using SQLite;

namespace ImmunoTox.Models {
    [Table("Managements")]
    public class Management {
        public int Id { get; set; }
        public int GradeId { get; set; }
        public string Text { get; set; }
    }
}
