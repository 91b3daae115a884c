using System;
using System.Collections.Generic;
using Albevo.Mobile.Collections;
namespace Albevo.Mobile.Domain.State
{

    /// <summary>
    /// Manages a <see cref="T:SortedList{Albevo.Mobile.Domain.IEntity}"></see> instance accessible from .GetCurrentList{T}()
    /// </summary>
    /// <typeparam name="T"><see cref="Albevo.Mobile.Domain.IEntity"/> Instance Type</typeparam>
    public class ModelSortedListState<T> : ModelListState<T>
        where T : class, IComparable<T>
    {
        /// <summary>
        /// The sorted list
        /// </summary>
        SortedList<T> SortedList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelSortedListState{T}"/> class.
        /// </summary>
        public ModelSortedListState()
        {

        }

        /// <summary>
        /// List and SortedList refer to the same object, so base-class reads and removals act on
        /// the sorted list.
        /// </summary>
        protected override void initList()
        {
            lock (_lock)
            {
                List = SortedList = new SortedList<T>();
            }
        }

        /// <summary> 
        /// Adds the item to the <see cref="List"/>.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void Add(T item)
        {
            lock (_lock)
            {
                // Goes through the ordered Add of SortedList<T>; a call through List would not
                // sort.
                SortedList.Add(item);

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Adds a range to the <see cref="List"/>.
        /// </summary>
        /// <param name="items">The items.</param>
        public override void AddRange(IEnumerable<T> items)
        {
            lock (_lock)
            {
                // Each item goes through the ordered Add of SortedList<T>; AddRange on the List base
                // would append them unsorted.
                foreach (var item in items)
                    SortedList.Add(item);

                IsInitialized = true;
            }
        }

        #region Unsopported Actions For Sorted List

        /// <summary>
        /// Inserts the specified item into the <see cref="List" /> at the specified position.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="index">The index.</param>
        /// <exception cref="System.NotSupportedException">Cannot insert items in a sorted list.  Update the item to change the sort and call Sort() to resort the list</exception>
        public override void Insert(T item, int index)
        {
            // Positional inserts are refused because they would break the sort order.
            throw new NotSupportedException("Cannot insert items in a sorted list.  Update the item to change the sort and call Sort() to resort the list");
        }


        /// <summary>
        /// Moves an item form one position in the <see cref="T:SortedList{Albevo.Mobile.Domain.IEntity}"/> to another.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <exception cref="System.NotSupportedException">Cannot move items in a sorted list.  Update the item to change the sort and call Sort() to resort the list</exception>

        public override void Move(int from, int to)
        {
            // Moving by position is refused for the same reason.
            throw new NotSupportedException("Cannot move items in a sorted list.  Update the item to change the sort and call Sort() to resort the list");
        }

        #endregion
    }

    /// <summary>
    /// Manages a <see cref="T:SortedList{Albevo.Mobile.Domain.IEntity}"></see> instance accessible from .GetCurrentList<T>()
    /// </summary>
    /// <typeparam name="T"><see cref="Albevo.Mobile.Domain.IEntity"/> Instance Type</typeparam>
    public class ModelSortedListState<T, TComparer> : ModelListState<T>
        where T : class
        where TComparer : IComparer<T>, new()
    {
        /// <summary>
        /// The sorted list
        /// </summary>
        Collections.SortedList<T, TComparer> SortedList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelSortedListState{T}" /> class.
        /// </summary>
        public ModelSortedListState()
        {
        }

        protected override void initList()
        {
            lock (_lock)
            {
                // Creating the list also creates the TComparer that Sort reuses.
                List = SortedList = new Collections.SortedList<T, TComparer>();
            }
        }

        /// <summary> 
        /// Adds the item to the <see cref="List" />.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void Add(T item)
        {
            lock (_lock)
            {
                SortedList.Add(item);

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Adds a range to the <see cref="List" />.
        /// </summary>
        /// <param name="items">The items.</param>
        public override void AddRange(IEnumerable<T> items)
        {
            lock (_lock)
            {
                // Each item goes through the comparer's ordered Add.
                foreach (var item in items)
                    SortedList.Add(item);

                IsInitialized = true;
            }
        }

        #region Unsopported Actions For Sorted List

        /// <summary>
        /// Inserts the specified item into the <see cref="List" /> at the specified position.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="index">The index.</param>
        /// <exception cref="System.NotSupportedException">Cannot insert items in a sorted list.  Update the item to change the sort and call Sort() to resort the list</exception>
        public override void Insert(T item, int index)
        {
            throw new NotSupportedException("Cannot insert items in a sorted list.  Update the item to change the sort and call Sort() to resort the list");
        }


        /// <summary>
        /// Moves an item form one position in the <see cref="T:SortedList{Albevo.Mobile.Domain.IEntity}" /> to another.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <exception cref="System.NotSupportedException">Cannot move items in a sorted list.  Update the item to change the sort and call Sort() to resort the list</exception>

        public override void Move(int from, int to)
        {
            throw new NotSupportedException("Cannot move items in a sorted list.  Update the item to change the sort and call Sort() to resort the list");
        }


        /// <summary>
        /// Sorts the items in the <see cref="List" />
        /// </summary>
        public override void Sort()
        {
            lock (_lock)
            {
                // Sorts with the list's own comparer, since T may not implement IComparable<T>.
                List.Sort(SortedList.Comparer);
            }
        }
        #endregion
    }
}
