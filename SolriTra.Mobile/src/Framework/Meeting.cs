/*
 * Plain meeting record with a string identifier, name, description, status, start and finish
 * times, location, display timeslot, organizer and participants.
 */
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Meeting.
	/// </summary>
	public class Meeting
	{
		public Meeting ()
		{
		}
		public string Id {
			get;
			set;
		}
		public string Name {
			get;
			set;
		}
		public string Description {
			get;
			set;
		}
		public string Status {
			get;
			set;
		}
		public DateTime Start {
			get;
			set;
		}
		public DateTime Finish {
			get;
			set;
		}
		public string Location {
			get;
			set;
		}
		/// <summary>
		/// Not derived from Start and Finish here; it must be set separately.
		/// </summary>
		public string FormattedTimeslot {
			get;
			set;
		}
		public Registrant Organizer {
			get;
			set;
		}
		/// <summary>
		/// Null until assigned, because the constructor creates no list.
		/// </summary>
		public List<MeetingParticipant> Participants {
			get;
			set;
		}
	}
}
