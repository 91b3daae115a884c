/*
 * Plain property holder for an expo map entry: its name, URL, title and system identifier, with no
 * behaviour.
 */
namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Expo map item.
	/// </summary>
	public class ExpoMapItem
	{
		public ExpoMapItem ()
		{
			
		}
		public string Name {
			get;
			set;
		}
		public string Url {
			get;
			set;
		}
		public string Title {
			get;
			set;
		}
		public string SystemId {
			get;
			set;
		}
	}
}
