/*
 * Shared constants: enums for the kinds of cell layout and detail disclosure, plus a static class
 * of fixed screen and section names. Related screens share a "People - " or "Places - " prefix.
 */
namespace SolriTra.Mobile
{
	/// <summary>
	/// Members are numbered from Title = 0, so inserting a member shifts the values of every member
	/// after it.
	/// </summary>
	public enum CellTypes
	{
		Title,
		Description,
		IconImage,
		IconShape,
		IconCircleImage,
		CallToAction,
		Feed,
		Evaluation,
		OverallEvaluation,
		Sponsor,
		Text
	}

	/// <summary>
	/// AttendeeSearchCellViewModel passes People for attendee rows.
	/// </summary>
	public enum DetailDisclosureTypes
	{
		People,
		Places
	}

	/// <summary>
	/// These are compile-time constants, so their values are copied into every assembly that uses
	/// them.
	/// </summary>
	public static class EventCategories
	{
		public const string Login = "Login";
		public const string MyConference = "My Conference Home";
		public const string Schedule = "Schedule";
		public const string Attendees = "People - Attendees";
		public const string AnAttendee = "People - Attendee";
		public const string Speakers = "People - Presenters";
		public const string ASpeaker = "People - Presenter";
		public const string ScheduleFilter = "Schedule Filter";
		public const string Session = "Session";
		public const string MyCalendar = "My Calendar";
		public const string Messages = "Messages";
		public const string Venue = "Places - Venue";
		public const string Expo = "Places - Expo";
		public const string CityPage = "Places - City";
		public const string Exhibitors = "Exhibitors";
		public const string Details = "Company Details";
		public const string EvalHome = "Evaluation Home";
		public const string EvalForm = "Evaluation Form";
		public const string Menu = "Menu";
		public const string Favorites = "Favorites";
	}
}
