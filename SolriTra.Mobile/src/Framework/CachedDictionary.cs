using System.Collections.Concurrent;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Cached dictionary.
	/// </summary>
	public class CachedDictionary
	{
		/// <summary>
		/// The forms images.
		/// </summary>
		public readonly ConcurrentDictionary<string, object> FormsImages;

		/// <summary>
		/// The native UI images.
		/// </summary>
		public readonly ConcurrentDictionary<string, object> NativeUIImages;

		/// <summary>
		/// Both caches are concurrent so that image lookups and inserts from several threads need
		/// no extra locking. Entries are never evicted here.
		/// </summary>
		public CachedDictionary()
		{
			FormsImages = new ConcurrentDictionary<string, object>();
			NativeUIImages = new ConcurrentDictionary<string, object>();
		}
	}
}
