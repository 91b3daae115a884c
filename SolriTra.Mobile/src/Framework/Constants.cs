/*
 * Holds the app's service addresses as static read-only properties, most of them relative paths
 * built by joining base segments such as ProgramEndpoint, Directory and PageContentEndpoint.
 * APIBase and ConfigurationEndpoint are the only absolute addresses, and both go through Server,
 * which lets the SOLRITRA_SERVER environment variable redirect them. Every getter rebuilds its
 * string on each read, so a change to the variable shows up on the next access.
 */
namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// Service paths, mostly built from ProgramEndpoint as a base.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The trailing space matters; the token is appended straight after it.
        /// </summary>
        public static string AuthTokenPrefix { get { return "Bearer "; } }
        public static string APIVersion { get { return "2.3"; } }
        public static string APIBase { get { return Server("https://api.solritra.com/"); } }
        /// <summary>
        /// Appended to ConfigurationEndpoint, so changing it changes the configuration address as
        /// well.
        /// </summary>
        public static string ProgramCode{ get { return "sollebex2015" ; } }
        public static string RegistrantKeyParam{ get { return "registrantKey"; } }

        /// <summary>
        /// Reads ProgramEndpoint, declared below; order makes no difference for properties, so this
        /// gives "program/pagecontent".
        /// </summary>
        public static string PageContentEndpoint { get { return ProgramEndpoint + "/pagecontent"; } }
        /// <summary>
        /// Gives "program/pagecontent/APP_FAQs"; the path segment is case-sensitive as written.
        /// </summary>
        public static string AppFaqsEndpoint { get { return PageContentEndpoint + "/APP_FAQs"; } }
        /// <summary>
        /// Follows the AppFaqsEndpoint pattern and gives "program/pagecontent/APP_EventInfo".
        /// </summary>
        public static string AppEventInfoEndpoint { get { return PageContentEndpoint + "/APP_EventInfo"; } }
        public static string AppResourcesEndpoint { get { return PageContentEndpoint + "/APP_Resources"; } }
        /// <summary>
        /// Base for the pagecontent, days, documents, categories, topics, timeslots, rooms,
        /// speakers, agenda and surveys paths, so a change here moves all of them.
        /// </summary>
        public static string ProgramEndpoint { get { return "program"; } }
        /// <summary>
        /// Base segment for AttendeeEndpoint.
        /// </summary>
        public static string Directory { get { return "directory"; } }
        public static string DaysEndpoint { get { return ProgramEndpoint + "/days"; } }
        public static string DocumentEndpoint { get { return ProgramEndpoint + "/documents"; } }
        public static string CategoriesEndpoint { get { return ProgramEndpoint + "/categories"; } }
        public static string TopicEndpoint { get { return ProgramEndpoint + "/topics"; } }
        public static string TimeslotsEndpoint { get { return ProgramEndpoint + "/timeslots"; } }
        public static string RoomsEndpoint { get { return ProgramEndpoint + "/rooms"; } }
        public static string SpeakersEndpoint { get { return ProgramEndpoint + "/speakers"; } }
        public static string AgendaEndpoint { get { return ProgramEndpoint + "/agenda"; } }


        public static string EvaluationEndpoint { get { return ProgramEndpoint + "/surveys"; } }
        /// <summary>
        /// Returns the same path as PageContentEndpoint.
        /// </summary>
        public static string pagecontentEndpoint { get { return ProgramEndpoint + "/pagecontent"; } }

        /// <summary>
        /// The schedule, eval, message, discussion and registrant paths are written out in full and
        /// do not build on any base segment.
        /// </summary>
        public static string RegistrantScheduleGetEndpoint { get { return "schedule/get"; } }
        public static string RegistrantScheduleAddEndpoint { get { return "schedule/add"; } }
        public static string InternetCalendarEndPoint { get{  return "schedule/ics";} }
        public static string RegistrantScheduleRemoveEndpoint { get { return "schedule/remove"; } }
        public static string EvaluationsCompleted { get { return "eval/completedsurveys"; } }
        public static string EvaluationsCanSubmit { get { return "eval/cansubmitsurvey"; } }
        public static string EvaluationsSubmit { get { return "eval/submitsurvey"; } }
        public static string SessionsToEvaluate { get { return "eval/sessionstoevaluate"; } }
        /// <summary>
        /// Gives "directory/people".
        /// </summary>
        public static string AttendeeEndpoint { get { return Directory + "/people"; } }
        /// <summary>
        /// Spelled out literally rather than built from ProgramEndpoint, so it keeps
        /// "program/companies" even if that base changes.
        /// </summary>
        public static string CompaniesEndPoint { get{ return "program/companies";}}
        public static string MessagesEndpoint { get { return "message/inbox"; } }
        public static string MessagesByTypeEndpoint { get { return "message/bytype"; } }
        public static string SendMessageEndpoint { get { return "message/send"; } }
        public static string MarkReadEndpoint{ get { return "message/markread"; } }
        public static string ThreadEndpoint { get { return "discussion/thread"; } }
        /// <summary>
        /// An absolute address, unlike the other relative paths, and it carries ProgramCode.
        /// </summary>
        public static string ConfigurationEndpoint { get { return Server("https://configuration.solritra.com/program/") + ProgramCode; } }
        public static string OptInEndpoint { get { return "registrant/directoryoptin"; } }
        public static string CheckOptInStatusEndpoint { get { return "registrant/optedin"; } }
        public static string UpdateEmailsEndpoint { get { return "registrant/updateemails"; } }
        /// <summary>
        /// An alias that resolves to "eval/completedsurveys"; UserProgramRetained below does the
        /// same for "eval/sessionstoevaluate".
        /// </summary>
        public static string UserProgramComplete { get { return EvaluationsCompleted; } }
        public static string UserProgramCompleteEvaluationType { get { return "session"; } }
        public static string UserProgramRetained { get { return SessionsToEvaluate; } }
        public static string UserProgramSurveyType { get { return "session"; } }
        public static string PrizeWinnerLookup { get { return "eval/prizewinnerlookup"; } }

        /// <summary>
        /// Env SOLRITRA_SERVER (e.g. http://127.0.0.1:5080) replaces the scheme, host and port of url.
        /// </summary>
        static string Server(string url)
        {
            // Returns null when the variable is unset, and IsNullOrEmpty treats null and the empty
            // string alike.
            var server = System.Environment.GetEnvironmentVariable("SOLRITRA_SERVER");
            // TrimEnd avoids a double slash, because AbsolutePath starts with "/"; for the
            // configuration url this keeps "/program/", and ConfigurationEndpoint then appends
            // ProgramCode after it.
            return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new System.Uri(url).AbsolutePath;
        }
    }
}
