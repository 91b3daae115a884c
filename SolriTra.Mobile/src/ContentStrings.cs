namespace SolriTra.Mobile
{
    /// <summary>
    /// Fixed texts and links of the app.
    /// </summary>
    public static class ContentStrings
    {
        /// <summary>
        /// Image shown for announcements (a bundled resource, as on the home screen).
        /// </summary>
        public const string MainLogoURL = "announcement";

        public const string MailToLink = "mailto:support@conference-app.example?subject=Conference%20App%20Support";
    }

    public static class ConstantsHelper
    {
        public const string MessageTypeMessage = MessageTypes.Message;
        public const string AttendeeDetailPage = Pages.AttendeeDetailPage;
    }
}
