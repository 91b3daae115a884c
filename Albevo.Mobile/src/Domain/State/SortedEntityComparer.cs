/*
 * Orders entities by ascending SortOrder; for example, 2 against 5 gives -1. Both arguments must
 * be non-null.
 */
using System.Collections.Generic;

using Albevo.Mobile.Domain;

namespace Albevo.Mobile.Domain.State
{
	public class SortedEntityComparer<T> : IComparer<T> where T : class, ISortedEntity, new()
	{
		public SortedEntityComparer ()
		{
		}

		public int Compare (T x, T y)
		{
			if (x.SortOrder > y.SortOrder)
				return 1;
			if (x.SortOrder < y.SortOrder)
				return -1;
			else 
				return 0;
		}
	}
}
