/*
 * A row of the Labs table with its normal range. Units, Value and Baseline are marked Ignore, so
 * SQLite neither writes nor reads them, and they hold in-memory values only.
 */
using SQLite;
using System.Collections.Generic;

namespace ImmunoTox.Models {
    [Table("Labs")]
    public class Lab {
        [PrimaryKey]
        public int Id { get; set; }
        public string Mnemonic { get; set; }
        public string Name { get; set; }
        public bool IsBaselineRequired { get; set; }
        public double? LLN { get; set; }
        public double? ULN { get; set; }
        public int UnitId { get; set; }

        [Ignore]
        public List<LabUnit> Units { get; } = new List<LabUnit>();
        [Ignore]
        public double? Value { get; set; }
        [Ignore]
        public double? Baseline { get; set; }
    }
}
