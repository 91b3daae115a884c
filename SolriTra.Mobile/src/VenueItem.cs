using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Venue item.
	/// </summary>
	public class VenueItem : BaseEntity, IChildEntity<GeneralInfoValues>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.VenueItem"/> class.
		/// </summary>
		public VenueItem ()
		{
			
		}

		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(GeneralInfoValues))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public GeneralInfoValues Parent {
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
		/// Gets or sets the address.
		/// </summary>
		/// <value>The address.</value>
		public string Address {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the website.
		/// </summary>
		/// <value>The website.</value>
		public string Website {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the contact us.
		/// </summary>
		/// <value>The contact us.</value>
		public string ContactUs {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the phone.
		/// </summary>
		/// <value>The phone.</value>
		public string Phone {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether this instance is primary.
		/// </summary>
		/// <value><c>true</c> if this instance is primary; otherwise, <c>false</c>.</value>
		public bool IsPrimary {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the image URL.
		/// </summary>
		/// <value>The image URL.</value>
		public string ImageUrl {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the latitude.
		/// </summary>
		/// <value>The latitude.</value>
		public string Latitude {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the longitude.
		/// </summary>
		/// <value>The longitude.</value>
		public string Longitude {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the venue floorplans.
		/// </summary>
		/// <value>The venue floorplans.</value>
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<Floorplan> Floorplans {
			get;
			set;
		}
	}
}
