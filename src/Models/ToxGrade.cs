/*
 * One grade of a toxicity in ToxGrades, placed by Ordinal. Weight and Managements are marked
 * Ignore, so they live in memory only and start at 0 and empty.
 */
using SQLite;
using System.Collections.Generic;

namespace ImmunoTox.Models {
    [Table("ToxGrades")]
    public class ToxGrade {
        public int Id { get; set; }
        public int ToxicityId { get; set; }
        public int Ordinal { get; set; }
        public string Grade { get; set; }
        public string Description { get; set; }

        [Ignore]
        public int Weight { get; set; }
        [Ignore]
        public List<Management> Managements { get; } = new List<Management>();
    }
}
