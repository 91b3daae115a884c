namespace Albevo.Mobile.Core
{
	/// <summary>
	/// Encapsulates the boundaries of a map in both latlon and pixel representations.
	/// </summary>
	public class LatLonBounds
	{
		public LatLonBounds ()
		{
		}

		public double MinLatitude { get; set; }
		public double MaxLatitude { get; set; }
		public double MinLongitude { get; set; }
		public double MaxLongitude { get; set; }
		
		/// <summary>
		/// Pixel size of the view that the latitude and longitude bounds cover.
		/// </summary>
		public int ViewWidth { get; set; }
		public int ViewHeight { get; set; }
	}
}
