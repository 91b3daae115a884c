using System;
using System.Collections.Generic;
using System.Linq;

namespace Albevo.Mobile.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Determines if a list is null or empty without the need to call List.Any()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsEmpty<T>(this List<T> list)
        {
            // Null counts as empty, so it is safe to call on a null reference.
            return (list == null || list.Count == 0);
        }

        /// <summary>
        /// Determines if a list is null or empty without the need to call List.Any()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <returns></returns>
        public static bool IsEmpty<T>(this T[] array)
        {
            return (array == null || array.Length == 0);
        }

        /// <summary>   
        /// Adds the items as a range to the <see cref="ICollection{T}"/>
        /// </summary>   
        /// <typeparam name="T">ICollection type</typeparam>    
        /// <param name="collection">The <see cref="ICollection{T}"/> to extend</param>     
        /// <param name="enumerable">The <see cref="IEnumerable{T}"/> collection to add as a range</param> 
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> enumerable)
        {
            // Adds one at a time through ICollection.Add, so a collection with its own Add logic
            // applies it to each item.
            foreach (T item in enumerable)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Evaluate the Grouped By results from a dictionary of key value pairs
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IEnumerable<KeyValuePair<string, IEnumerable<string>>> GroupKeyValuePairs(this IEnumerable<KeyValuePair<string, string>> source)
        {
            // Example: pairs (a,1),(b,2),(a,3) give a→[1,3] and b→[2]; the inner values are
            // evaluated lazily.
            return source.GroupBy(kvp => kvp.Key).Select(grouped => new KeyValuePair<string, IEnumerable<string>>(grouped.Key, grouped.Select(x => x.Value)));
        }

        /// <summary>
        /// Determines if a list is a subset of another list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="subList"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsSubsetOf<T>(this List<T> subList, List<T> list)
        {
            // Uses set difference, so duplicates are ignored: [1,1] is a subset of [1]. An empty
            // subList is always a subset.
            return subList.Except(list).Any() == false;
        }

        /// <summary>
        /// Comma Seperates an IEnumerable list using a supplied select. Use this for SQL IN statements.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="source"></param>
        /// <param name="func"></param>
        /// <param name="wrappingChar"></param>
        /// <returns></returns>
        public static string CommaSeparate<T, U>(this IEnumerable<T> source, Func<T, U> func, string wrappingChar = null)
        {
            if (wrappingChar == null)
            {
                // Example: ids 1,2,3 give "1,2,3"; func must not return null here or ToString
                // throws.
                return String.Join(",", source.Select(s => func(s).ToString()).ToArray());
            }

            // Example: wrappingChar "'" and values a,b give "'a','b'"; values are not escaped.
            return String.Join(",", source.Select(s => String.Format("{0}{1}{0}", wrappingChar, func(s))).ToArray());
        }
    }
}
