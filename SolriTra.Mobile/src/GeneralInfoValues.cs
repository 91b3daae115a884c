using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// General info values.
	/// </summary>
	public class GeneralInfoValues : BaseEntity, IChildEntity<GeneralInfo>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.GeneralInfoValues"/> class.
		/// </summary>
		public GeneralInfoValues ()
		{
			
		}

		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(GeneralInfo))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[OneToOne(CascadeOperations = CascadeOperation.All)]
		public GeneralInfo Parent {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the global identifier.
		/// </summary>
		/// <value>The global identifier.</value>
		public string GlobalId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the eval compute option.
		/// </summary>
		/// <value>The eval compute option.</value>
		public string EvalComputeOption {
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
		/// Gets or sets the location.
		/// </summary>
		/// <value>The location.</value>
		public string Location {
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
		/// Gets or sets the contact us.
		/// </summary>
		/// <value>The contact us.</value>
		public string ContactUs {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the privacy URL.
		/// </summary>
		/// <value>The privacy URL.</value>
		public string PrivacyUrl {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the windows timezone identifier.
		/// </summary>
		/// <value>The windows timezone identifier.</value>
		public string WindowsTimezoneId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the timezone identifier.
		/// </summary>
		/// <value>The timezone identifier.</value>
		public string IanaTimezoneId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the display name of the program.
		/// </summary>
		/// <value>The display name of the program.</value>
		public string ProgramDisplayName {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the venues.
		/// </summary>
		/// <value>The venues.</value>
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<VenueItem> Venues {
			get;
			set;
		}
	}
}
