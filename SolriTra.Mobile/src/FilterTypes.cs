namespace SolriTra.Mobile
{
	/// <summary>
	/// Filter types.
	/// </summary>
	// User to determine which screen starts the filter or search
	public enum FilterTypes
	{
		/// <summary>
		/// The attendees.
		/// </summary>
		Attendee,
		/// <summary>
		/// The schedule.
		/// </summary>
		Schedule,
		/// <summary>
		/// The exhibitors.
		/// </summary>
		Exhibitor,
		/// <summary>
		/// The sponsors.
		/// </summary>
		Sponsor,
		/// <summary>
		/// The agenda.
		/// </summary>
		Agenda,
		// Names the screens use for the same filters.
		Attendees = Attendee,
		Session = Schedule,
		Company = Exhibitor,
		Exhibitors = Exhibitor
	}
}
