using System;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Venue section.
	/// </summary>
	public class VenueSection
	{
		/// <summary>
		/// Plain DTO with no persistence attributes; the Mobile namespace has a separate stored
		/// VenueSection with the same three members.
		/// </summary>
		public VenueSection ()
		{
			
		}
		/// <summary>
		/// Gets or sets the top left corner.
		/// </summary>
		/// <value>The top left corner.</value>
		public Tuple<int, int> TopLeftCorner {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the bottom right corner.
		/// </summary>
		/// <value>The bottom right corner.</value>
		public Tuple<int, int> BottomRightCorner {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get;
			set;
		}
	}
}
