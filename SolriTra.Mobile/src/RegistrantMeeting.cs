using System;

using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Registrant meeting.
	/// </summary>
	public class RegistrantMeeting : BaseScheduleItem, IChildEntity<RegistrantSchedule>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.RegistrantMeeting"/> class.
		/// </summary>
		public RegistrantMeeting ()
		{
		}
		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(RegistrantSchedule))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public RegistrantSchedule Parent {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status {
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
		/// Gets or sets the formatted timeslot.
		/// </summary>
		/// <value>The formatted timeslot.</value>
		public string FormattedTimeslot {
			get;
			set;
		}
	}
}
