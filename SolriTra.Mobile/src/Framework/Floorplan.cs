/*
 * Plain property holder for a floorplan's name and URL, listed by VenueItem.
 */
namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Floorplan.
	/// </summary>
	public class Floorplan
	{
		public Floorplan ()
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
	}
}
