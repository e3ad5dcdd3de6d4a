/*
 * Observable collection tagged with a key, which the view models use as one group of a grouped
 * list; the constructor copies the given items into the collection at creation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;



namespace ImmunoTox.Models {
    public class Grouping<K, T> : ObservableCollection<T> {
        public Grouping(K key, IEnumerable<T> items) {
            Key = key;
            foreach (var item in items)
                Items.Add(item);
        }

        public K Key { get; private set; }
    }
}
