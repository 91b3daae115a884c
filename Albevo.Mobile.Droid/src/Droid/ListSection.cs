/*
 * Pairs a section title with the Android BaseAdapter that supplies its rows; the constructor sets
 * both, and either can be replaced later.
 */
using Android.Widget;

namespace Albevo.Mobile.Droid
{
	public class ListSection
	{
		string title;
		BaseAdapter adapter;
		public ListSection (string title, BaseAdapter adapter)
		{
			this.title = title;
			this.adapter = adapter;
		}

		public string Title
		{
			get
			{
				return title;
			}

			set
			{
				title = value;
			}
		}

		public BaseAdapter Adapter
		{
			get
			{
				return adapter;
			}

			set
			{
				adapter = value;
			}
		}
	}
}
