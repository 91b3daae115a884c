using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Floorplan.
	/// </summary>
	public class Floorplan : BaseEntity, IChildEntity<VenueItem>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.Floorplan"/> class.
		/// </summary>
		public Floorplan ()
		{
			
		}

		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(VenueItem))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public VenueItem Parent {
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
		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		/// <value>The URL.</value>
		public string Url {
			get;
			set;
		}
	}
}
