/*
 * Wraps a plain Dictionary so that every read and write runs under one private lock. It offers a
 * small, thread-safe subset of the ConcurrentDictionary API.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolriTra.Mobile.Framework
{
    public class ConcurrentDictionary<T, U>
    {
        private readonly Dictionary<T, U> dictionary;

        /// <summary>
        /// All members share this single lock; any new member that touches dictionary must take it
        /// as well.
        /// </summary>
        private object sync = new object();

        public ConcurrentDictionary()
        {
            dictionary = new Dictionary<T, U>();
        }

        public ConcurrentDictionary(IEqualityComparer<T> comparer)
        {
            dictionary = new Dictionary<T, U>(comparer);
        }

        /// <summary>
        /// The lookup, the update and the insert all happen in one lock hold, so two threads cannot
        /// both add the same key. updateValueFactory runs inside the lock, so a slow factory blocks
        /// every other caller.
        /// </summary>
        public U AddOrUpdate(T key, U addValue, Func<T, U, U> updateValueFactory)
        {
            lock (sync)
            {
                U currentValue = default(U);

                if (dictionary.TryGetValue(key, out currentValue))
                {
                    var updated = updateValueFactory(key, currentValue);
                    dictionary[key] = updated;
                    return updated;
                }
                else
                {
                    dictionary.Add(key, addValue);
                }
            }

            return addValue;
        }

        public bool TryGetValue(T key, out U value)
        {
            lock (sync)
            {
                return dictionary.TryGetValue(key, out value);
            }
        }

        public bool TryRemove(T key, out U value)
        {
            lock (sync)
            {
                var result = dictionary.TryGetValue(key, out value);

                if (result)
                {
                    dictionary.Remove(key);
                }

                return result;
            }
        }

        public IEnumerable<T> Keys
        {
            get
            {
                lock (sync)
                {
                    // ToArray copies the keys while the lock is held, so callers can enumerate the
                    // copy while other threads keep writing.
                    return dictionary.Keys.ToArray();
                }
            }
        }
    }
}
