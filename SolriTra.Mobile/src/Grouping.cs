/*
 * An observable list tagged with a group key, for grouped list views; the item constructor fills
 * the inner list without raising change events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolriTra.Mobile
{
    public class Grouping<K, T> : ObservableCollection<T> {
        public Grouping(K key)
        {
            Key = key;
        }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items) {
                Items.Add(item);
            }
        }

        public K Key { get; private set; }
    }
}
