/*
 * Copies a NameValueCollection into a Dictionary with one entry per key; a key holding several
 * values maps to the indexer's comma-joined string.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Albevo.Mobile.Droid
{
    public static class CollectionExtensions
    {
        public static Dictionary<string, string> ToDictionary(this NameValueCollection source)
        {
            return source.Cast<string>().Select(s =>
              new { Key = s, Value = source[s] })
              .ToDictionary(p => p.Key, p => p.Value);
        }
    }
}
