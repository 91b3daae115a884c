/*
 * Tests the library's sorted lists and list states using Item values ordered by N. Item's own
 * order is ascending on N, and Descending reverses it. Items turns numbers into new Item
 * instances. The tests check that sorted containers keep their order on every add, that sorted
 * states refuse positional inserts and moves, that EnsureAll skips items already present, and that
 * FindAll returns what matched at the moment of the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albevo.Mobile.Domain.State;
using Xunit;

namespace SolriTra.Tests.Core
{
    public class CollectionsTests
    {
        /// <summary>
        /// Items are ordered by N alone, and the sorted containers that take a single type argument
        /// give this ascending order.
        /// </summary>
        public class Item : IComparable<Item>
        {
            public int N;
            public int CompareTo(Item other) => N.CompareTo(other.N);
        }

        public class Descending : IComparer<Item>
        {
            /// <summary>
            /// The arguments are swapped so that larger N sorts first: Compare(10, 30) runs
            /// 30.CompareTo(10), which is positive, so 10 goes after 30.
            /// </summary>
            public int Compare(Item x, Item y) => y.N.CompareTo(x.N);
        }

        static Item[] Items(params int[] ns) => ns.Select(n => new Item { N = n }).ToArray();

        [Fact]
        public void SortedListsKeepOrderOnAdd()
        {
            var list = new Albevo.Mobile.Collections.SortedList<int>();
            // Duplicates are kept: both 3s appear in the result, so Add inserts an equal value
            // beside the existing one rather than replacing it.
            foreach (var n in new[] { 5, 1, 3, 3, 9, 4, 2 })
                list.Add(n);
            Assert.Equal(new[] { 1, 2, 3, 3, 4, 5, 9 }, list);

            // The comparer is given as a type argument, so items 10, 30, 20 and 25 come out as 30,
            // 25, 20, 10.
            var desc = new Albevo.Mobile.Collections.SortedList<Item, Descending>();
            foreach (var i in Items(10, 30, 20, 25))
                desc.Add(i);
            Assert.Equal(new[] { 30, 25, 20, 10 }, desc.Select(i => i.N));
        }

        [Fact]
        public void SortedStatesOrderAndRefusePositionalChanges()
        {
            var state = new ModelSortedListState<Item>();
            foreach (var i in Items(3, 1, 2))
                state.Add(i);
            Assert.Equal(new[] { 1, 2, 3 }, state.Select(i => i.N));
            // AddRange merges into the existing order rather than appending, so 5, 0 and 4 land
            // around 1, 2 and 3.
            state.AddRange(Items(5, 0, 4));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, state.Select(i => i.N));
            // Both calls would place an item at a chosen index and could break the sort order, so
            // the sorted state throws instead.
            Assert.Throws<NotSupportedException>(() => state.Insert(new Item(), 0));
            Assert.Throws<NotSupportedException>(() => state.Move(0, 1));

            var desc = new ModelSortedListState<Item, Descending>();
            desc.AddRange(Items(1, 3, 2));
            Assert.Equal(new[] { 3, 2, 1 }, desc.Select(i => i.N));
            // Sorting a state that is already in descending order leaves 3, 2, 1, so Sort follows
            // the Descending comparer and not Item's ascending order.
            desc.Sort();
            Assert.Equal(new[] { 3, 2, 1 }, desc.Select(i => i.N));
        }

        [Fact]
        public void ListStateEnsuresMovesAndRemoves()
        {
            var state = new ModelListState<Item>();
            var items = Items(1, 2, 3);
            // The sequence holds each of the three instances twice, and EnsureAll adds only the
            // ones not already present, so Count ends at 3.
            state.EnsureAll(items.Concat(items));
            Assert.Equal(3, state.Count);
            // Move(0, 2) takes out the item at index 0 and puts it at index 2, so 1, 2, 3 becomes
            // 2, 3, 1.
            state.Move(0, 2);
            Assert.Equal(new[] { 2, 3, 1 }, state.Select(i => i.N));
            // An index past the end gives null instead of throwing.
            Assert.Null(state.At(5));
            state.RemoveWhere(i => i.N > 1);
            Assert.Equal(new[] { 3, 1 }, state.Get().Select(i => i.N));
            Assert.True(state.IsInitialized);
        }

        [Fact]
        public void FindAllGivesTheMatchesAsTheyWereWhenAsked()
        {
            var state = new ModelListState<Item>();
            state.AddRange(Items(1, 2, 3));
            // The loop adds to the state while it reads found. Found still holds just 2 and 3
            // afterwards, so it is a copy taken at the call and not a live view of the list.
            var found = state.FindAll(i => i.N > 1);
            foreach (var item in found)
                state.Add(new Item { N = item.N * 10 }); // the list changes, as another thread would change it, while the caller reads
            Assert.Equal(new[] { 2, 3 }, found.Select(i => i.N));
        }
    }
}
