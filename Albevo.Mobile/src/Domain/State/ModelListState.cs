using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Albevo.Mobile.Domain.State
{

    /// <summary>
    /// Manages a <see cref="T:List{Albevo.Mobile.Domain.IEntity}"></see> instance accessible from .GetCurrentList<T>()
    /// </summary>
    /// <typeparam name="T"><see cref="Albevo.Mobile.Domain.IEntity"/> Instance Type</typeparam>
    public class ModelListState<T> : IModelListState<T>
        where T : class
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelListState{T}"/> class.
        /// </summary>
        public ModelListState()
        {
            // Called from the constructor, so a subclass override runs before that subclass's own
            // constructor body.
            initList();
        }

        /// <summary>
        /// Monitor locks are re-entrant, which lets Ensure, Insert, Move and RemoveWhere call other
        /// locked members while holding the lock.
        /// </summary>
        protected readonly object _lock = new object();

        protected virtual void initList()
        {
            lock (_lock)
            {
                List = new List<T>();
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            lock (_lock)
            {
                // Enumerates a copy taken under the lock, so foreach never sees concurrent changes
                // and never holds the lock.
                var dupeList = new List<T>(List);
                return dupeList.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the initialized <see cref="List{T}"/>.
        /// </summary>
        protected List<T> List { get; set; }

        /// <summary>
        /// Returns <see cref="true"/> if this instance's list has been initialized.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        /// <summary>
        /// Initialize this instance with an existing <see cref="List"/> of items
        /// </summary>
        /// <param name="items">The items.</param>
        public void Initialize(IEnumerable<T> items)
        {
            lock (_lock)
            {
                // Replaces the contents rather than appending; afterwards IsInitialized is true
                // even if items was empty.
                List.Clear();
                List.AddRange(items);

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Gets the number of items in this instance's <see cref="List"/>
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return List.Count;
                }
            }
        }


        /// <summary>
        /// Gets all items in the current <see cref="List"/>.
        /// </summary>
        /// <returns>IEnumerable{T}.</returns>
        public IEnumerable<T> Get()
        {
            lock (_lock)
            {
                return new List<T>(List);
            }
        }

        /// <summary>
        /// Counts the items <see cref="IEnumerable{T}.Where(Func)"/> .
        /// </summary>
        /// <param name="where">The where.</param>
        /// <returns>System.Int32.</returns>

        public int CountWhere(Func<T, bool> where)
        {
            lock (_lock)
            {
                return List.Count(where);
            }
        }

        /// <summary>
        /// Finds the specified where.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <returns>T.</returns>

        public T Find(Func<T, bool> where)
        {
            lock (_lock)
            {
                return List.FirstOrDefault(where);
            }
        }

        /// <summary>
        /// Indexes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>System.Int32.</returns>
        public int Index(T item)
        {
            lock (_lock)
            {
                return List.IndexOf(item);
            }
        }

        /// <summary>
        /// Finds the <see cref="IEnumerable{T}" /> for <see cref="Func" /> criteria.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <returns>IEnumerable{T}.</returns>
        public IEnumerable<T> FindAll(Func<T, bool> where)
        {
            lock (_lock)
            {
                // The matches are copied under the lock, so later changes to the list do not reach
                // the caller's enumeration.
                return List.Where(where).ToList();
            }
        }

        /// <summary>
        /// Returns true if <see cref="IEnumerable{T}" /> <see cref="Func" /> criteria has items in current <see cref="Albevo.Mobile.Domain.IEntity" />.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <returns><c>true</c> if the specified where has items; otherwise, <c>false</c>.</returns>

        public bool Has(Func<T, bool> where)
        {
            lock (_lock)
            {
                return List.Any(where);
            }
        }

        /// <summary>
        /// Return the item in the positon specified.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>T.</returns>
        public T At(int index)
        {
            lock (_lock)
            {
                // Returns null instead of throwing when the index is out of range.
                return List.ElementAtOrDefault(index);
            }
        }

        /// <summary>
        /// Adds the item to the <see cref="List"/>.
        /// </summary>
        /// <param name="item">The item.</param>
        public virtual void Add(T item)
        {
            lock (_lock)
            {
                List.Add(item);

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Adds a range to the <see cref="List"/>.
        /// </summary>
        /// <param name="items">The items.</param>
        public virtual void AddRange(IEnumerable<T> items)
        {
            lock (_lock)
            {
                List.AddRange(items);

                IsInitialized = true;
            }
        }

        /// <summary>
        /// Ensures the specified item is only in the <see cref="List"/> once.
        /// </summary>
        /// <param name="item">The item.</param>

        public void Ensure(T item)
        {
            lock (_lock)
            {
                // Checks with ==, which for an unconstrained class T is reference identity and
                // ignores overridden Equals.
                if (!Has(i => i == item))
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Ensures the specified where is only in the <see cref="List" /> once.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <param name="item">The item.</param>
        public void Ensure(Func<T, bool> where, T item)
        {
            lock (_lock)
            {
                // The check and the add happen under one lock, so no other thread can add a match
                // in between.
                if (!Has(where))
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Inserts the specified item into the <see cref="List"/> at the specified position.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="index">The index.</param>
        public virtual void Insert(T item, int index)
        {
            lock (_lock)
            {
                // An item already present by reference is ignored, not moved.
                if (!Has(i => i == item))
                {
                    // An index from 0 to Count inclusive inserts there; any other index appends.
                    if (index >= 0 && index <= List.Count)
                    {
                        List.Insert(index, item);
                        IsInitialized = true;
                    }
                    else
                    {
                        Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Adds items to the <see cref="List"/> once.
        /// </summary>
        /// <param name="items">The items.</param>
        public void EnsureAll(IEnumerable<T> items)
        {
            lock (_lock)
            {
                foreach (var item in items)
                {
                    Ensure(item);
                }
            }
        }

        /// <summary>
        /// Removes the specified item from the <see cref="List"/>.
        /// </summary>
        /// <param name="item">The item.</param>

        public void Remove(T item)
        {
            lock (_lock)
            {
                // Removes only the first occurrence, matched by Equals.
                List.Remove(item);
            }
        }


        /// <summary>
        /// Removes the items from the <see cref="List"/>.
        /// </summary>
        /// <param name="items">The items.</param>

        public void Remove(IEnumerable<T> items)
        {
            lock (_lock)
            {
                foreach (var item in items)
                {
                    List.Remove(item);
                }
            }
        }

        /// <summary>
        /// Removes an item from the <see cref="List"/> that meets the <see cref="Func" /> criteria.
        /// </summary>
        /// <param name="where">The where.</param>
        public void RemoveWhere(Func<T, bool> where)
        {
            lock (_lock)
            {
                // Only the first match is removed, not every match.
                var item = Find(where);
                if (item != null)
                {
                    List.Remove(item);
                }
            }
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            lock (_lock)
            {
                // Throws for an out-of-range index, unlike At.
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// Moves an item form one position in the <see cref="List"/> to another.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        public virtual void Move(int from, int to)
        {
            lock (_lock)
            {
                // A null at the from position makes the move a silent no-op.
                var item = At(from);
                if (item != null)
                {
                    // The item is removed before reinserting, so the to index refers to positions
                    // in the shortened list.
                    RemoveAt(from);
                    Insert(item, to);
                }
            }
        }

        /// <summary>
        /// Sorts the items in the <see cref="List"/>
        /// </summary>
        public virtual void Sort()
        {
            lock (_lock)
            {
                // Uses the default comparer for T, so T must be comparable or this throws at run
                // time.
                List.Sort();
            }
        }
    }
}
