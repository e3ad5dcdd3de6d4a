/*
 * A row of the Toxicities table, tied to a disorder by DisorderId. Every member marked Ignore
 * lives in memory only. The three collections start empty and, being get-only, are never replaced.
 * DiagnosticWorkUps is observable, so bound views follow items added or removed.
 */
using SQLite;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ImmunoTox.Models {
    [Table("Toxicities")]
    public class Toxicity {
        public int Id { get; set; }
        public int DisorderId { get; set; }
        public string Name { get; set; }
        public string Definition { get; set; }
        public string GradingNote { get; set; }

        [Ignore]
        public List<ToxGrade> Grades { get; } = new List<ToxGrade>();
        [Ignore]
        public ObservableCollection<DiagnosticWorkUp> DiagnosticWorkUps { get; } = new ObservableCollection<DiagnosticWorkUp>();
        [Ignore]
        public List<AdditionalConsideration> AdditionalConsiderations { get; } = new List<AdditionalConsideration>();
        [Ignore]
        public ToxGrade PossibleGrade { get; set; }
        [Ignore]
        public int EvaluatedWeight { get; set; }
    }
}
