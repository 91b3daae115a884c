/*
 * Declares the search categories and a fixed set of page-name strings. Because the strings are
 * const, their values are copied into any code that reads them when it is compiled, so a changed
 * value only reaches callers once they are rebuilt.
 */
namespace SolriTra.Mobile
{
	/// <summary>
	/// Attendees is the first member, so it has value 0 and is what an unset SearchPageType field
	/// holds; reordering the members changes each numeric value.
	/// </summary>
	public enum SearchPageType
	{
		Attendees,
		Exhibitors,
		Sessions,
		Places
	}

	public static class Pages
	{
		public const string WelcomePage = "WelcomePage";
		public const string SchedulePage = "SchedulePage";
		public const string SessionCatalogPage = "SessionCatalogPage";
		public const string MyCalendarPage = "MyCalendarPage";
		public const string SessionDetailsPage = "SessionDetailsPage";
		public const string EvaluationsPage = "EvaluationsPage";
		public const string EvaluationsDetailPage = "EvaluationsDetailPage";
		public const string FilterPage = "FilterPage";
		public const string EvaluationsFormPage = "EvaluationsFormPage";
		public const string AgendaCatalogPage = "AgendaCatalogPage";
		public const string ExpandedDescriptionModalPage = "ExpandedDescriptionModalPage";
		public const string WebViewPage = "WebViewPage";
		public const string PeoplePage = "PeoplePage";
		public const string AttendeeDetailPage = "AttendeeDetailPage";
		public const string MessagesPage = "MessagesPage";
		public const string MessagesThreadPage = "MessagesThreadPage";
		public const string MessageComposePage = "MessageComposePage";
		public const string MyConferencePage = "MyConferencePage";
		public const string PlacesPage = "PlacesPage";
		public const string EventInfoPage = "EventInfoPage";
		public const string ExpoPage = "ExpoPage";
		public const string VenuePage = "VenuePage";
		public const string CityPage = "CityPage";
		/// <summary>
		/// This value and those of CompanyDetailsPage and VenueDetailsPage differ from their field
		/// names, so any code that matches on these keys must compare against the string values,
		/// not the names.
		/// </summary>
		public const string MyDocumentPage = "MyDocuments";
		public const string SponsorsAndExhibitors = "SponsorsAndExhibitors";
		public const string CompanyDetailsPage = "CompanyDetails";
		public const string VenueDetailsPage = "VenueDetails";
        public const string AttributeListPage = "AttributeListPage";
        public const string SearchPage = "SearchPage";
        public const string SettingsPage = "SettingsPage";
    }
}
