using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Venue section.
	/// </summary>
	public class VenueSection : BaseEntity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.VenueSection"/> class.
		/// </summary>
		/// <param name="u">The upper limit.</param>
		/// <param name="b">The bottom limit.</param>
		/// <param name="n">name</param>
		public VenueSection (Tuple<int, int> u, Tuple<int, int> b, string n)
		{
			// Corners are stored as given, with no check that the top-left corner really lies
			// above and left of the bottom-right one.
			TopLeftCorner = u;
			BottomRightCorner = b;
			Name = n;
		}
		/// <summary>
		/// Gets or sets the top left corner.
		/// </summary>
		/// <value>The top left corner.</value>
		[OneToOne(CascadeOperations = CascadeOperation.All)]
		public Tuple<int, int> TopLeftCorner {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the bottom right corner.
		/// </summary>
		/// <value>The bottom right corner.</value>
		[OneToOne(CascadeOperations = CascadeOperation.All)]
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
