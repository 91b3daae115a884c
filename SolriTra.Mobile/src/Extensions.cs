/*
 * Extension helpers for checking a struct against its default, null-or-empty strings, looking up
 * an item by position in an untyped sequence, and substring search with a chosen comparison.
 */
using System;
using System.Collections;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile
{
	public static class Extensions
	{
		public static bool IsDefault<T>(this T value) where T : struct
		{
			return value.Equals(default(T));
		}

		public static bool IsNullOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		public static object GetElementAt(this IEnumerable enumerable, int index)
		{
			int i = 0;
			// Walks from the start on every call, so cost grows with the index; a negative or
			// out-of-range index returns null, e.g. index 2 on a two-item list.
			foreach (var item in enumerable)
			{
				if (i == index)
					return item;
				i++;
			}
			return null;
		}

		public static bool Contains(this string source, string toCheck, StringComparison comp)
		{
			return source.IndexOf(toCheck, comp) >= 0;
		}
	}
}
