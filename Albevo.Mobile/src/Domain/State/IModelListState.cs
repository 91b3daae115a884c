/*
 * Declares the operations on a shared list of items: initializing it, counting, lookup by
 * predicate or position, adding, adding without duplicates, inserting, removing and moving.
 * Because it extends IEnumerable<T>, an instance can be enumerated directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albevo.Mobile.Domain.State
{
    /// <summary>
    /// Manages a <see cref="T:List{Albevo.Mobile.Domain.IEntity}"></see> instance accessible from .GetCurrentList<T>()
    /// </summary>
    /// <typeparam name="T"><see cref="Albevo.Mobile.Domain.IEntity"/> Instance Type</typeparam>
    public interface IModelListState<T> : IEnumerable<T>
    {
        bool IsInitialized { get; }

        void Initialize(IEnumerable<T> items);

        int Count { get; }

        IEnumerable<T> Get();

        int CountWhere(Func<T, bool> where);

        T Find(Func<T, bool> @where);

        int Index(T item);

        IEnumerable<T> FindAll(Func<T, bool> @where);

        bool Has(Func<T, bool> @where);

        T At(int index);

        void Add(T item);

        void AddRange(IEnumerable<T> items);

        /// <summary>
        /// In the shown implementation, the Ensure variants add the item only when no existing item
        /// matches it, or matches the predicate.
        /// </summary>
        void Ensure(T item);

        void Ensure(Func<T, bool> @where, T item);

        void Insert(T item, int index);

        void EnsureAll(IEnumerable<T> items);

        void Remove(T item);

        void Remove(IEnumerable<T> items);

        void RemoveWhere(Func<T, bool> where);

        void RemoveAt(int index);

        void Move(int from, int to);
    }
}
