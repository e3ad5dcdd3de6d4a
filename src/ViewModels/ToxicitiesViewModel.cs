/*
 * Shows toxicities grouped by disorder and filters them for the search bar. LoadData gets the
 * disorders with their toxicities from ToxicityProvider, keeps one Grouping per disorder in
 * _AllToxicities and shows them all in Items. OnSearch rebuilds Items from that master list.
 * IsBusy is true while loading and is reset even when loading fails.
 */
using ImmunoTox.Models;
using ImmunoTox.Providers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ImmunoTox.ViewModels {
    public class ToxicitiesViewModel : BaseViewModel {
        readonly List<Grouping<Disorder, Toxicity>> _AllToxicities;

        public ToxicitiesViewModel() {
            Title = "Toxicities";
            _AllToxicities = new List<Grouping<Disorder, Toxicity>>();
            Items = new ObservableCollection<Grouping<Disorder, Toxicity>>();

            SearchCommand = new Command(param => OnSearch((string)param));
        }

        public Command SearchCommand { get; }
        /// <summary>
        /// Set by OnSearch, but it is a plain auto-property and raises no change notification.
        /// </summary>
        public bool IsSearching { get; private set; }

        public ObservableCollection<Grouping<Disorder, Toxicity>> Items { get; }

        public void OnSearch(string token) {
            Items.Clear();
            // A blank token restores every disorder group, including disorders that have no
            // toxicities.
            if (string.IsNullOrWhiteSpace(token)) {
                IsSearching = false;
                foreach (var gp in _AllToxicities) {
                    Items.Add(gp);
                }
                return;
            }
            IsSearching = true;
            var lowerToken = token.ToLower();
            foreach (var gp in _AllToxicities) {
                var lst = new List<Toxicity>();
                // A match on the disorder name keeps the whole group. Otherwise each toxicity is
                // kept when its name or definition contains the token, ignoring case.
                if (gp.Key.Name.ToLower().Contains(lowerToken)) {
                    foreach (var tox in gp) {
                        lst.Add(tox);
                    }
                } else {

                    foreach (var tox in gp) {
                        if (tox.Name.ToLower().Contains(lowerToken) || tox.Definition.ToLower().Contains(lowerToken)) {
                            lst.Add(tox);
                        }
                    }
                }
                // Groups left empty by the filter are dropped, and each kept group is a new
                // Grouping, so the master list is never changed by a search.
                if (lst.Count > 0) {
                    Items.Add(new Grouping<Disorder, Toxicity>(gp.Key, lst));
                }
            }
        }

        public async Task LoadData() {
            IsBusy = true;
            try {
                Items.Clear();
                _AllToxicities.Clear();
                using (var toxProvider = new ToxicityProvider()) {
                    // After the first load, the disorders and toxicities come from the provider's
                    // static caches rather than fresh queries.
                    var list = await toxProvider.GetAllDisorders(true); // load toxicities too
                    foreach (var disorder in list) {
                        // Grouping copies the disorder's toxicities at this point, so later
                        // refills of Disorder.Toxicities don't change this group.
                        var g = new Grouping<Disorder, Toxicity>(disorder, disorder.Toxicities);
                        _AllToxicities.Add(g);
                        Items.Add(g);
                    }
                }                
            }
            catch (Exception e) {
                // Errors are only logged to the console; any groups added before the failure stay
                // in the lists.
                Console.WriteLine(e.Message);
            }
            finally {
                IsBusy = false;
            }
        }
    }
}
