/*
 * Keeps a List<T> in ascending order as items are added, using T's own CompareTo in the first
 * class and a TComparer created by its parameterless constructor in the second. Add finds the
 * insertion point by binary search, except for an empty list or an item greater than the last one,
 * which are appended. Only the hiding Add keeps the order: a call made through a List<T> or
 * IList<T> reference reaches List<T>.Add and appends, as do Insert and AddRange.
 */
using System;
using System.Collections.Generic;

namespace Albevo.Mobile.Collections
{
    public class SortedList<T> : List<T> where T : System.IComparable<T>
    {
        public SortedList() : base()
        {

        }

        public new void Add(T Item)
        {
            if (this.Count == 0)
            {
                base.Add(Item);
                return;
            }

            // Checking the last element first makes in-order additions a single comparison with no
            // search.
            if (Item.CompareTo(this[this.Count - 1]) > 0)
            {
                base.Add(Item);
                return;
            }

            int start = 0, end = this.Count - 1;
            // Each step keeps the insertion point between start and end. For example, adding 4 to
            // [1,3,5,7]: middle 1 (3) sets start=1, middle 2 (5) sets end=2, the loop stops, and 4
            // > this[1] inserts at index 2.
            while ((end - start) > 1)
            {
                int middle = start + ((end - start) / 2);
                int result = Item.CompareTo(this[middle]);
                if (result == 0)
                {
                    // An equal element found by the search puts the new item directly before it.
                    base.Insert(middle, Item);
                    return;
                }
                else if (result < 0)
                {
                    end = middle;
                }
                else
                {
                    start = middle;
                }
            }

            // With a single element, start and end are both 0 and the loop is skipped, so this
            // comparison alone decides between index 0 and index 1.
            if (Item.CompareTo(this[start]) <= 0)
            {
                base.Insert(start, Item);
            }
            else
            {
                base.Insert(start + 1, Item);
            }
        }
    }

    public class SortedList<T, TComparer> : List<T> where TComparer : IComparer<T>, new()
    {
        public SortedList() : base()
        {
            Comparer = new TComparer();
        }

        public TComparer Comparer { get; private set; }


        public new void Add(T Item)
        {
            if (this.Count == 0)
            {
                base.Add(Item);
                return;
            }

            // Same ordering steps as above, with every comparison made by the comparer instance.
            if (Comparer.Compare(Item, this[this.Count - 1]) > 0)
            {
                base.Add(Item);
                return;
            }

            int start = 0, end = this.Count - 1;
            while ((end - start) > 1)
            {
                int middle = start + ((end - start) / 2);
                int result = Comparer.Compare(Item, this[middle]);
                if (result == 0)
                {
                    base.Insert(middle, Item);
                    return;
                }
                else if (result < 0)
                {
                    end = middle;
                }
                else
                {
                    start = middle;
                }
            }

            if (Comparer.Compare(Item, this[start]) <= 0)
            {
                base.Insert(start, Item);
            }
            else
            {
                base.Insert(start + 1, Item);
            }
        }
    }
}
