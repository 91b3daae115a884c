/*
 * Plain venue record: name, address, description, website, contact, phone, image, primary flag,
 * coordinates and floorplans.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Venue item.
	/// </summary>
	public class VenueItem
	{
		public VenueItem ()
		{
			
		}
		public string Name {
			get;
			set;
		}
		public string Address {
			get;
			set;
		}
		public string Description {
			get;
			set;
		}
		public string Website {
			get;
			set;
		}
		public string ContactUs {
			get;
			set;
		}
		public string Phone {
			get;
			set;
		}
		public string ImageUrl {
			get;
			set;
		}
		public bool IsPrimary {
			get;
			set;
		}
		/// <summary>
		/// Latitude and Longitude are kept as strings, so callers must parse them before any
		/// numeric use.
		/// </summary>
		public string Latitude {
			get;
			set;
		}
		public string Longitude {
			get;
			set;
		}
		/// <summary>
		/// Null until assigned, because the constructor creates no list.
		/// </summary>
		public List<Floorplan> Floorplans {
			get;
			set;
		}
	}
}
