/*
 * Holds the string constants used as analytics event actions and labels. EventActions gives the
 * action verbs and EventLabels the label texts, grouped by screen area. Every member is a public
 * static field rather than const or readonly, so any code can reassign one at run time and later
 * readers see the new value. Labels ending in a separator are prefixes that take appended text,
 * and SessionGivenStars is a composite format string.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Action verbs: Enabled and Disabled name the two states of a toggle, and Click names a tap.
    /// </summary>
    public static class EventActions
    {
        public static string Click = "Click";
        public static string Enabled = "Enabled";
        public static string Disabled = "Disabled";
    }

    /// <summary>
    /// Most labels are complete texts. Those ending in ' - ' or '– ' are prefixes, so
    /// SessionDetails + "Keynote" gives "Session Details - Keynote". Nothing checks the values for
    /// duplicates.
    /// </summary>
    public static class EventLabels
    {
        #region login
        public static string LoginSuccess = "Successful Login";
        public static string LoginNotSuccess = "Unsuccessful Login";
        public static string ForgotPassword = "Forgot Password";
        public static string TermsOfUse = "Terms of Use";
        public static string PrivacyPolicy = "Privacy and Cookie Policy";
        #endregion

        #region my conference
        public static string MyInfo = "My Info";
        public static string ViewAllNotifications = "View All Notifications";
        public static string ViewAllEvaluations = "View All Evaluations";
        public static string ViewFullSchedule = "View Full Schedule";
        public static string ViewMyCalendar = "View My Calendar";
        /// <summary>
        /// SocialClick, LinkClick and ImageClick end with a separator, so a name or text goes after
        /// them.
        /// </summary>
        public static string SocialClick = "Social Click - ";
        public static string LinkClick = "Clicked Link - ";
        public static string ImageClick = "Image Click - ";
        public static string ViewAllSocial = "View All Social Links";
        public static string ViewAllImage = "View All Image Links";
        public static string ViewResources = "View Resources";

        #endregion

        #region other events

        public static string StartedSearch = "Started Search";
        public static string Filter = "Filter";
        /// <summary>
        /// ResetAllFilters and Now share the start 'Schedule Options - ' but are complete labels,
        /// not prefixes.
        /// </summary>
        public static string ResetAllFilters = "Schedule Options - Reset All Filters";
        public static string Now = "Schedule Options - Now";
        public static string AddToCalendar = "Add to Calendar - ";
        public static string RemoveFromCalendar = "Remove from Calendar - ";
        public static string SessionDetails = "Session Details - ";
        public static string QuickMyCalendar = "Quicklink - My Calendar";
        /// <summary>
        /// Uses an en dash rather than a hyphen, as do the next four labels. Text comparisons treat
        /// the two characters as different, so these never equal a hyphenated label with the same
        /// words.
        /// </summary>
        public static string QuickMyDocuments = "Quicklink – My Documents";
        public static string ViewedAttendeesDetails = "Viewed Attendees Details – ";
        public static string AttendeesShared = "Attendees Shared – ";
        public static string AttendeesMessageStarted = "Attendee Message Started – ";
        /// <summary>
        /// Same text as AttendeesMessageStarted, so events sent with either label cannot be told
        /// apart by label alone.
        /// </summary>
        public static string AnAttendeeMessageStarted = "Attendee Message Started – ";
        /// <summary>
        /// The parenthesised parts are literal text, not {0}-style placeholders, so string.Format
        /// leaves them in place.
        /// </summary>
        public static string SpotlightFilter = "Spotlight Filter - (event name) - (spotlight name)";
        public static string Share = "Share - ";
        public static string ExpandSessionDescription = "Expand Session Description";
        public static string AddToMyCalendar = "Add to My Calendar";
        public static string AddToOneNote = "Add to OneNote";
        public static string MyCalendarNow = "My Calendar - Now";
        public static string ShareMyCalendar = "Sync/Share My Calendar";
        public static string AddSession = "Add Session";
        public static string ViewMessage = "View Message";
        public static string NewMessage = "New Message";
        public static string MessageSent = "Message Sent";
        public static string VenueDetailsClicked = "Venue Details Clicked - ";
        public static string VenueMapClicked = "Venue Map Clicked - ";
        public static string POIClicked = "Point of Interest Clicked - ";
        public static string POIDetailsClicked = "Point of Interest Details Clicked - ";
        public static string FilterClicked = "Filter Clicked";
        public static string SwitchedToListView = "Switched to List View";
        public static string SwitchedToMapView = "Switched to Map View";
        public static string CategoryClicked = "Category Clicked - ";
        public static string ExhibitorClicked = "Exhibitor Clicked - ";
        public static string ExhibitorsFiltered = "Exhibitors Filtered - ";
        public static string ExpandCompanyDescription = "Expand Company Description - ";
        public static string CompanyShared = "Company Shared - ";
        /// <summary>
        /// CompanyContactLink and ResourceClicked end in two separators. Appending "Web" to
        /// ResourceClicked gives "Resource Clicked - - Web".
        /// </summary>
        public static string CompanyContactLink = "Company Contact Link - - ";
        public static string ResourceClicked = "Resource Clicked - - ";
        public static string SelectedEvaluation = "Selected Evaluation - ";
        public static string EvaluationDetails = "Evaluation Details - ";
        public static string StartedEvaluation = "Started Evaluation - ";
        public static string FinishedEvaluation = "Finished Evaluation - ";
        public static string SavedEvaluation = "Saved Evaluation - ";
        public static string NavigateToMyConference = "Navigate to My Conference";
        public static string NavigateToSchedule = "Navigate to Schedule";
        public static string NavigateToPeople = "Navigate to People";
        public static string NavigateToPlaces = "Navigate to Places";
        public static string NavigateToSandP = "Navigate to Sponsers and Exhibitors";
        public static string NavigateToEventInfo = "Navigate to Event Info";
        public static string NavigateToMyCalendar = "Navigate to My Calendar";
        public static string NavigateToEvaluations = "Navigate to Evaluations";
        public static string NavigateToMessages = "Navigate to Messages";
        public static string NavigateToMyDocuments = "Navigate to My Documents";
        public static string NavigateToFavorites = "Navigate to Favorites";
        /// <summary>
        /// Generic prefix shared by the NavigateTo* labels: NavigateTo + "Schedule" equals
        /// NavigateToSchedule.
        /// </summary>
        public static string NavigateTo = "Navigate to ";
        public static string OneNoteClicked = "OneNote Clicked";
        public static string NavigateToSettings = "Navigate to Settings";
        public static string NavigateToProfile = "Navigate to User Profile";
        public static string NavigateToAddEvent = "Navigate to Add Event";
        public static string QuickMyFavorites = "Quicklink - My Favorites";
        public static string SpeakerAddedToFavorites = "Speaker Added to Favorites - ";
        public static string SpeakerRemovedFromFavorites = "Speaker Removed from Favorites - ";
        public static string ViewedSpeakerDetails = "Viewed Speaker Details - ";
        public static string SpeakerShared = "Presenter Shared - ";
        public static string SpeakerMessageStarted = "Speaker Message Started - ";
        public static string SpeakerEvalStarted = "Speaker Evaluations Started - ";
        public static string SpeakerPollStarted = "Speaker Poll Started - ";
        /// <summary>
        /// Starts like SessionDetails but adds a second separator, so the two give different labels
        /// for the same appended name.
        /// </summary>
        public static string SessionSpeakerDetails = "Session Details - - ";
        public static string AttendeeAddedFavorites = "Attendee Added to Favorites - ";
        public static string AttendeeRemovedFavorites = "Attendee Removed from Favorites - ";
        public static string ShowRecommended = "Filter - Only Show Recommended";
        public static string ResourceAddedFavorites = "Resource Added to Favorites - ";
        public static string ResourceRemovedFavorites = "Resource Removed from Favorites - ";
        /// <summary>
        /// Composite format string: string.Format(SessionGivenStars, 4) yields "Session Given 4
        /// Stars". Used without Format, the literal {0} stays in the text.
        /// </summary>
        public static string SessionGivenStars = "Session Given {0} Stars";
        public static string SwitchToGrid = "Switch to Grid Layout";
        public static string SwitchToList = "Switch to List Layout";
        public static string AddMeeting = "Add Meeting";
        public static string FavResourceClicked = "Favorited Resource Clicked - ";
        public static string SponsorClick = "Sponsor Clicked - ";
        public static string SponsorsFiltered = "Sponsors Filtered";
        public static string CompanyBoothLocation = "Company Booth Location - ";
        #endregion
    }
}
