/*
 * Builds the list of toxicities for a chosen drug and optional lab results. Evaluate loads every
 * toxicity, orders them by the drug's ranking, and, when labs are given, matches each lab value
 * against per-grade threshold rules to weigh toxicities and pick a likely grade. It then binds
 * grouped results to the list and hides the loader. Tapping an item opens a detail page for that
 * toxicity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ImmunoTox.Models;
using ImmunoTox.Providers;

namespace ImmunoTox.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EvaluatedToxicitiesPage : ContentPage
    {
        public EvaluatedToxicitiesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Toggles the loader off and the list on at both exits; the lab-free path returns early
        /// with a single group titled by the drug's names.
        /// </summary>
        internal async Task Evaluate(Immunotherapy selectedDrug, string selectedCancer, List<Lab> selectedLabs)
        {
            _Loader.IsVisible = true;
            _ListDisplay.IsVisible = false;

            List<ToxicitiyDrugOrder> orders = null;
            List<Toxicity> allToxicities;

            using (var toxProvider = new ToxicityProvider())
            {
                allToxicities = await toxProvider.GetAllToxicities();

                if (selectedDrug != null)
                {
                   orders = await toxProvider.GetToxicitiesOrder(selectedDrug.Id);
                }
            }

            foreach (var tox in allToxicities)
            {
                // Clears any grade so that, without labs, no toxicity shows one.
                tox.PossibleGrade = null;

                var order = orders?.FirstOrDefault(o => o.ToxicityId == tox.Id);

                // The drug's ordinal ranks the toxicity, and the toxicity's Id stands in when
                // there is no drug or no order for it; e.g. no order and Id 7 gives weight 7.
                tox.EvaluatedWeight = order?.Ordinal ?? tox.Id;
            }

            if (selectedLabs == null || selectedLabs.Count == 0)
            {
                _ListDisplay.ItemsSource = new List<Grouping<string, Toxicity>>
                {
                    new Grouping<string, Toxicity>($"{selectedDrug.GenericName} ({selectedDrug.BrandName})", allToxicities.OrderBy(t => t.EvaluatedWeight))
                };

                _Loader.IsVisible = false;
                _ListDisplay.IsVisible = true;

                QueueProvider.LogEvaluate(selectedDrug?.GenericName, selectedCancer);
                return;
            }

            var otherToxs = new List<Toxicity>();
            var possibleToxs = new List<Toxicity>();

            List<ToxLab> toxLabs;
            using (var provider = new ToxicityProvider())
            {
                toxLabs = await provider.GetToxForLabs(selectedLabs.Select(l => l.Id));

                foreach (var tox in allToxicities)
                {
                    foreach (var grade in tox.Grades)
                    {
                        // Grade weights are zeroed before any rule adds to them, so the sums below
                        // count only this evaluation.
                        grade.Weight = 0;
                    }

                    // Any rule for the selected labs makes a toxicity a candidate; the rest keep
                    // their ordinal weights and go to Others.
                    if (toxLabs.Any(tl => tl.ToxicityId == tox.Id))
                    {
                        possibleToxs.Add(tox);
                    }
                    else
                    {
                        otherToxs.Add(tox);
                    }
                }

                foreach (var tox in possibleToxs)
                {
                    // Grades are fetched only when none are present, and this must happen before
                    // the rules run, since weights are added to grades by Id.
                    if (tox.Grades.Count == 0)
                    {
                        var toxGrades = await provider.GetGradesForToxicity(tox.Id);
                        foreach (var grade in toxGrades)
                        {
                            tox.Grades.Add(grade);
                        }
                    }
                }
            }

            foreach (var toxLab in toxLabs)
            {
                var lab = selectedLabs.First(l => l.Id == toxLab.LabId);

                if (lab.Units.Count > 1 && lab.UnitId != toxLab.UnitId)
                {
                    // We can't properly weigh this toxicity since the ULN / LLN / Baseline are all different units
                    continue;
                }

                var tox = possibleToxs.First(t => t.Id == toxLab.ToxicityId);

                // A missing bound defaults to 1 for LLN rules, so scaling gives the LLN itself,
                // and to 0 (unbounded) otherwise; e.g. no lower bound, LLN 3.5, multiply gives
                // 3.5.
                var lower = toxLab.LowerBound ?? (toxLab.Modifier == "LLN" ? 1 : 0);
                var upper = toxLab.HigherBound ?? (toxLab.Modifier == "LLN" ? 1 : 0);

                if (!string.IsNullOrEmpty(toxLab.Modifier))
                {
                    if (toxLab.Modifier == "ULN")
                    {
                        // The rule's bound is relative to the lab's reference value; e.g. bound
                        // 2.5 times a ULN of 40 gives 100.
                        lower = GetBoundValue(lower, lab.ULN, toxLab.TypeOfEvaluation);
                        upper = GetBoundValue(upper, lab.ULN, toxLab.TypeOfEvaluation);
                    }
                    else if (toxLab.Modifier == "LLN")
                    {
                        lower = GetBoundValue(lower, lab.LLN, toxLab.TypeOfEvaluation);
                        upper = GetBoundValue(upper, lab.LLN, toxLab.TypeOfEvaluation);
                    }
                    else if (toxLab.Modifier == "Baseline")
                    {
                        lower = GetBoundValue(lower, lab.Baseline, toxLab.TypeOfEvaluation);
                        upper = GetBoundValue(upper, lab.Baseline, toxLab.TypeOfEvaluation);
                    }
                }

                // A bound of 0 means that side is unbounded, so a computed bound that lands on
                // exactly 0 is treated as no limit; the lab value must be strictly greater than
                // the lower bound and at most the upper bound to count.
                if (lower != 0 && !(lab.Value > lower))
                {
                    // We haven't hit the threashhold of the lower bound, ignore
                    continue;
                }

                if (upper != 0 && !(lab.Value <= upper))
                {
                    // We've passed the upper bound, ignore
                    continue;
                }

                // Add to the weight of a toxicity for the given grade of
                tox.Grades.FirstOrDefault(g => g.Id == toxLab.GradeId).Weight += toxLab.Weight;
            }

            // Get the possible grade and evaluate the weights for the possible toxicities
            foreach (var tox in possibleToxs)
            {
                // Total weight across grades ranks the candidates in the Most Likely group.
                tox.EvaluatedWeight = tox.Grades.Sum(g => g.Weight);

                // Walking grades from highest ordinal down picks the most severe grade that any
                // rule matched; with none, PossibleGrade stays null.
                foreach (var grade in tox.Grades.OrderByDescending(g => g.Ordinal))
                {
                    if (grade.Weight > 0)
                    {
                        tox.PossibleGrade = grade;
                        break;
                    }
                }
            }

            _Loader.IsVisible = false;
            _ListDisplay.IsVisible = true;

            // Candidates sort by descending summed weight, while Others keep ascending ordinal or
            // Id order.
            _ListDisplay.ItemsSource = new List<Grouping<string, Toxicity>>
            {
                new Grouping<string, Toxicity>("Most Likely", possibleToxs.OrderByDescending(t => t.EvaluatedWeight)),
                new Grouping<string, Toxicity>("Others", otherToxs.OrderBy(t => t.EvaluatedWeight))
            };

            QueueProvider.LogEvaluate(selectedDrug?.GenericName, selectedCancer);
        }

        /// <summary>
        /// A type of "add", in any case, adds the reference value, and anything else multiplies; a
        /// null reference value counts as 1, so bound 2 becomes 3 when adding and stays 2 when
        /// multiplying.
        /// </summary>
        private static double GetBoundValue(double bound, double? modifier, string howToModify)
        {
            if (howToModify.ToLower() == "add")
            {
                return bound + (modifier ?? 1);
            }
            else
            {
                return bound * (modifier ?? 1);
            }
        }

        /// <summary>
        /// The tapped cell's binding context is the toxicity it shows.
        /// </summary>
        private async void OnItemSelected(object sender, EventArgs args)
        {
            var toxicity = (Toxicity)((BindableObject)sender).BindingContext;

            var page = new ToxicityPage
            {
                BindingContext = toxicity
            };

            // The grade display is set up before the page is pushed and the selection is logged.
            page.ShowGrades();

            QueueProvider.LogToxicitySelected(toxicity.Name);

            await Navigation.PushAsync(page);
        }
    }
}
