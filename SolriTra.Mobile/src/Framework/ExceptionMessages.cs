/*
 * Collects the fixed user-facing texts shown for errors and dialogs.
 */
namespace SolriTra.Mobile.Framework
{
    public static class ExceptionMessages
    {   
        public static string UnauthorizedMessage { get { return "Unable to authenticate."; } }
        public static string GenericErrorMessage { get { return "Oops, Something went wrong!"; } }
        public static string AttendeeApiMessage { get { return "Unable to get attendees from server."; } }
        /// <summary>
        /// Contains a {0} placeholder, so it must be passed through string.Format. For example,
        /// with "sync" it becomes "Internet connection is required to sync".
        /// </summary>
        public static string NoInternetConnection{ get { return "Internet connection is required to {0}"; } }
        public static string NoInternetConnectionTitle{ get { return "No Internet Connection"; } }
        public static string CalendarDialogTitle { get { return "Calendar"; } }
        public static string NoSchedulingAllow{ get { return "Session does not allow scheduling."; } }
    }
}
