/*
 * Prepares the drug and cancer choices for the evaluation screen. LoadData reads cancer types,
 * immunotherapies and the links between them. It fills Therapies with one display label per drug
 * and maps each label to the names of the cancers linked to that drug. UpdateCancers then replaces
 * Cancers with the names for a chosen label, so it depends on LoadData having completed.
 */
using ImmunoTox.Models;
using ImmunoTox.Providers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ImmunoTox.ViewModels {
    public class InputViewModel : BaseViewModel {
        private bool isLab;
        private bool canEvaluate;



        /// <summary>
        /// Keyed by the display label shown in Therapies, not by drug id; the value is the list of
        /// linked cancer names.
        /// </summary>
        Dictionary<string, List<string>> m_DrugCancers;

        public List<Immunotherapy> Immunotherapies { get; }
        public ObservableCollection<string> Cancers { get; }
        public ObservableCollection<string> Therapies { get; }
        public ObservableCollection<Lab> SelectedLabs { get; }

        public bool IsLab {
            get => isLab;
            set => SetProperty(ref isLab, value);
        }
        public bool CanEvaluate {
            get => canEvaluate;
            set => SetProperty(ref canEvaluate, value);
        }

        public InputViewModel() {
            Title = "Evaluate Toxicity";
            Immunotherapies = new List<Immunotherapy>();
            Cancers = new ObservableCollection<string>();
            Therapies = new ObservableCollection<string>();
            m_DrugCancers = new Dictionary<string, List<string>>();
            SelectedLabs = new ObservableCollection<Lab>();
        }

        internal void UpdateCancers(string item) {
            Cancers.Clear();
            // The indexer throws KeyNotFoundException for any label that LoadData did not add.
            foreach(var text in m_DrugCancers[item]) {
                Cancers.Add(text);
            }
        }

        public async Task LoadData() {
            using (var provider = new ToxicityProvider()) {
                var cancers = await provider.GetAllCancerTypes();
                var therapies = await provider.GetAllImmunotherapies();
                var cancerCollection = await provider.GetAllImmunoCancerTypes();

                foreach (var therapy in therapies) {
                    Immunotherapies.Add(therapy);
                    // The label joins both names, e.g. generic "abc" and brand "Abc" give "abc
                    // (Abc)".
                    var t = therapy.GenericName + " (" + therapy.BrandName + ")";
                    Therapies.Add(t);

                    // Deferred query of the cancer ids linked to this drug; it is enumerated again
                    // for each cancer type checked in the next statement.
                    var listOfCancers = cancerCollection.Where(dc =>
                        dc.ImmunotherapyId == therapy.Id).Select(dc =>
                        dc.IOCancerTypeId);

                    // Names keep the Name order returned by GetAllCancerTypes, not the order of
                    // the link rows.
                    var cancerNames = cancers.Where(c => listOfCancers.Contains(c.Id)).Select(c => c.Name).ToList();
                    // Dictionary.Add throws on a duplicate key, so each generic and brand pair
                    // must produce a distinct label.
                    m_DrugCancers.Add(t, cancerNames);
                }
            }
        }
    }
}
