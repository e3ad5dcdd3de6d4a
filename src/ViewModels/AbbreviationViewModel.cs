/*
 * Holds the abbreviation list grouped by the first character of each mnemonic and filters it for
 * the search bar. LoadData reads all abbreviations into the master list _AllAbbreviations and
 * shows every group. OnSearch, run through SearchCommand, rebuilds the visible Abbreviations from
 * that master list and sets Count to the number of entries shown.
 */
using ImmunoTox.Models;
using ImmunoTox.Providers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ImmunoTox.ViewModels {
    public class AbbreviationViewModel : BaseViewModel {
        private int count;
        readonly List<Grouping<string, Abbreviation>> _AllAbbreviations;

        public AbbreviationViewModel() {
            _AllAbbreviations = new List<Grouping<string, Abbreviation>>();
            Abbreviations = new ObservableCollection<Grouping<string, Abbreviation>>();

            // The command parameter is cast to string, so the search text must be passed in as the
            // parameter.
            SearchCommand = new Command(param => OnSearch((string)param));
        }

        public Command SearchCommand { get; }

        public int Count {
            get => count;
            set => SetProperty(ref count, value);
        }


        public ObservableCollection<Grouping<string, Abbreviation>> Abbreviations { get; }

        public void OnSearch(string token) {
            // This local shadows the field, so Count is assigned only once, at the end of each
            // search.
            var count = 0;
            Abbreviations.Clear();

            // A null or blank token restores every original group; e.g. groups of 3 and 2 entries
            // give a Count of 5.
            if (string.IsNullOrWhiteSpace(token)) {
                foreach (var grouping in _AllAbbreviations) {
                    Abbreviations.Add(grouping);
                    count += grouping.Count;
                }
                Count = count;
                return;
            }

            var lowerToken = token.ToLower();

            foreach (var gp in _AllAbbreviations) {
                var lst = new List<Abbreviation>();
                foreach (var a in gp) {
                    // Case-insensitive substring match on either the mnemonic or the meaning; e.g.
                    // the token "Ab" becomes "ab" and matches a mnemonic "ABC".
                    if (a.Mnemonic.ToLower().Contains(lowerToken) ||
                        a.Meaning.ToLower().Contains(lowerToken)) {
                        lst.Add(a);
                        count++;
                    }
                }
                // Groups without matches are left out. Matching groups are rebuilt as new Grouping
                // objects, so the master groups stay complete for later searches.
                if (lst.Count > 0) {
                    Abbreviations.Add(new Grouping<string, Abbreviation>(gp.Key, lst));
                }
            }
            Count = count;
        }

        public async Task LoadData() {
            Abbreviations.Clear();
            _AllAbbreviations.Clear();
            using (var provider = new ToxicityProvider()) {
                var list = await provider.GetAllAbbreviations();
                // Each mnemonic must be non-empty, because its first character becomes the group
                // key. The character is taken as written, so "a" and "A" form separate groups.
                foreach (var group in list.GroupBy(a => a.Mnemonic[0].ToString())) {
                    var g = new Grouping<string, Abbreviation>(group.Key, group);
                    _AllAbbreviations.Add(g);
                    // The same Grouping instance goes into both lists, so the unfiltered view
                    // shows the master groups themselves.
                    Abbreviations.Add(g);
                }

                Count = list.Count;
            }
        }
    }
}
