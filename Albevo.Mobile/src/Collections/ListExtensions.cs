using System.Collections.Generic;

namespace Albevo.Mobile.Collections
{

    public static class ListExtensions
    {
        /// <summary>
        /// Add the contents of r to l and returns l. As a result, l is modified. r is not modified.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static List<T> Plus<T>(this List<T> l, List<T> r)
        {
            // Changes l in place and returns it for chaining.
            l.AddRange(r);
            return l;
        }

        /// <summary>
        /// Evaluates that both lists contain the same elements in the same order
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <param name="treatEmptyListsAsEqual"></param>
        /// <returns></returns>
        public static bool AllElementsEqual<T>(this List<T> l, List<T> r, bool treatEmptyListsAsEqual = true)
        {
            // A null list never equals anything, not even another null.
            if (l == null || r == null || l.Count != r.Count)
            {
                return false;
            }

            if (!treatEmptyListsAsEqual && l.Count <= 0)
            {
                return false;
            }

            for (int i = 0; i < l.Count; i++)
            {
                // Throws if an element of l is null.
                if (!l[i].Equals(r[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
