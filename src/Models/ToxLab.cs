using SQLite;

namespace ImmunoTox.Models {
    [Table("ToxLabs")]
    public class ToxLab {
        public int Id { get; set; }
        public int ToxicityId { get; set; }
        public int GradeId { get; set; }
        public int LabId { get; set; }
        public int UnitId { get; set; }
        public double? LowerBound { get; set; }
        public double? HigherBound { get; set; }
        /// <summary>
        /// "ULN", "LLN" or "Baseline"; empty when the bounds are plain values.
        /// </summary>
        public string Modifier { get; set; }
        /// <summary>
        /// "multiply" or "add": how the bounds are combined with the modifier's value.
        /// </summary>
        public string TypeOfEvaluation { get; set; }
        public int Weight { get; set; }
    }
}
