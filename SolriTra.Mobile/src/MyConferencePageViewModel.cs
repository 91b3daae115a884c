/*
 * Builds the data for a conference home page: program title, user name, event dates, three web
 * content links and short summaries of upcoming sessions, agenda items and calendar entries. The
 * constructor starts two loads at once, one for the program header and one that runs the calendar
 * and session counts side by side, and wraps each in a NotifyTaskCompletion. Each loader catches
 * its own errors and hands them to HandleException, leaving fallback text or earlier values. Two
 * cached commands log a click, then open an in-app web view or an external link.
 */
using Albevo.Mobile.Bindables;
using Albevo.Mobile.Proxies;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class MyConferencePageViewModel: BasePageViewModel
	{
		readonly ProgramMediator ProgramMediator;
		readonly ScheduleMediator ScheduleMediator; 

		public NotifyTaskCompletion DataLoad { get; set; }
		public NotifyTaskCompletion HappeningNowLoader { get; set; }
		WebViewItem eventInfo;
        WebViewItem resources;
        WebViewItem appFaq;

        public WebViewItem EventInfo
        {
            get { return eventInfo; }
            set { Set(() => EventInfo, ref eventInfo, value); }
        }

        public WebViewItem Resources
        {
            get { return resources; }
            set { Set(() => Resources, ref resources, value); }
        }

        public WebViewItem AppFaq
        {
            get { return appFaq; }
            set { Set(() => AppFaq, ref appFaq, value); }
        }

		public MyConferencePageViewModel(ViewModelCommonServices services, ProgramMediator programMediator, ScheduleMediator scheduleMediator) : base(services)
		{
			// The mediators are assigned before the loads start because each async loader runs
			// synchronously up to its first await and reads them immediately; moving these lines
			// below would give the loaders null mediators.
			ProgramMediator = programMediator; 
			ScheduleMediator = scheduleMediator;
            Resources = WebViewItem.GetWebViewItemForHtmlContentType("APP_Resources");
            EventInfo = WebViewItem.GetWebViewItemForHtmlContentType("APP_EventInfo");
            AppFaq = WebViewItem.GetWebViewItemForHtmlContentType("APP_FAQs");
            DataLoad = new NotifyTaskCompletion(PopulateData());
			// Task.WhenAll runs the calendar count and session counts concurrently and completes
			// only when both finish; neither throws out, since each handles its own exceptions.
			HappeningNowLoader = new NotifyTaskCompletion(Task.WhenAll(GetUpcomingCalendarCount(), GetUpcomingSessionCount()));
		}

		string upcomingEvents;
		string upcomingAgenda; 
		string upcomingCalendar;
		string conferenceIcon;
        string profileName; 
        string dates;

        public string UpcomingEvents
        {
            get { return upcomingEvents; }
            set { Set(() => UpcomingEvents, ref upcomingEvents, value); }
        }

        public string UpcomingAgenda
        {
            get { return upcomingAgenda; }
            set { Set(() => UpcomingAgenda, ref upcomingAgenda, value); }
        }

        public string UpcomingCalendar
        {
            get { return upcomingCalendar; }
            set { Set(() => UpcomingCalendar, ref upcomingCalendar, value); }
        }

        public string ConferenceIcon
        {
            get { return conferenceIcon; }
            set { Set(() => ConferenceIcon, ref conferenceIcon, value); }
        }

        public string ProfileName
        {
            get { return profileName; }
            set { Set(() => ProfileName, ref profileName, value); }
        }

        public string Dates
        {
            get { return dates; }
            set { Set(() => Dates, ref dates, value); }
        }

      	/// <summary>
      	/// The two mediator calls run one after the other. A count of 3 gives "3 Sessions
      	/// Available", while 0 or less gives "No Sessions Available". If the first call throws, the
      	/// agenda count is never fetched and both properties get fallback text.
      	/// </summary>
      	async Task GetUpcomingSessionCount()
		{
			try
			{
				var count = await ProgramMediator.GetUpcomingTopicsCount(2);
                UpcomingEvents = String.Format("{0} Sessions Available", count > 0 ? count.ToString() : "No");

				var agendaCount = await ProgramMediator.GetUpcomingAgendaItemsCount(2);
                UpcomingAgenda = String.Format("{0} Agenda Item(s)", agendaCount > 0 ? agendaCount.ToString() : "No");
			}
			catch (Exception ex)
			{
                UpcomingEvents = "No Upcoming Sessions";
                UpcomingAgenda = "No Agenda Item(s)";
				HandleException(ex, true);
			}
		}

		async Task GetUpcomingCalendarCount()
		{
			try
			{
				// A count of 5 gives "5 Upcoming Session(s)"; zero or less, or an exception, gives
				// "No Upcoming Session(s)".
				var calendarCount = await ScheduleMediator.GetUpcomingRegistrantScheduleCount(2);
                UpcomingCalendar = String.Format("{0} Upcoming Session(s)", calendarCount > 0 ? calendarCount.ToString() : "No");
			}
			catch (Exception ex)
			{
                UpcomingCalendar = "No Upcoming Session(s)";
				HandleException(ex, true);
			}
		}


		async Task PopulateData()
		{
			try
			{
				// Any failure here, including a null program or configuration, skips the remaining
				// assignments, so title, name and dates keep their previous values.
				var program = await ProgramMediator.GetProgram();
				var configuration = AppStateProxy.GetCurrent<Configuration>();
				Title = program.Name;
				ProfileName = configuration.First + " " + configuration.Last;
				// Month names follow the current culture; a program from March 5 to March 8 shows
				// "March 5 - March 8", with no year.
				Dates = String.Format("{0:MMMM d} - {1:MMMM d}", program.StartDate, program.EndDate);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		protected override void OnNavigating(string pageKey)
		{
			base.OnNavigating(pageKey);

			LogEvent("My Conference Home", EventActions.Click, string.Format("{0} {1}", EventLabels.NavigateTo, pageKey));
		}

		RelayCommand<WebViewItem> webnavigateCommand;
		public RelayCommand<WebViewItem> WebNavigateCommand
		{
			get
			{
				// Built on first read and cached, so bindings always get the same instance. The
				// parameter must not be null, since its Source is read for the click label before
				// navigating.
				return webnavigateCommand ?? (webnavigateCommand = new RelayCommand<WebViewItem>(webViewItem =>
				{
					LogEvent("My Conference Home", EventActions.Click, EventLabels.LinkClick + webViewItem.Source);
					NavigationService.NavigateTo("WebViewPage", webViewItem);
				}));
			}
		}
		RelayCommand<string> socialItemCommand;
		public RelayCommand<string> SocialItemCommand
		{
			get
			{
				return socialItemCommand ?? (socialItemCommand = new RelayCommand<string>(urlString =>
				{
					LogEvent("My Conference Home", EventActions.Click, EventLabels.SocialClick + urlString);
					// The string must be an absolute URI; new Uri throws on a relative or
					// malformed one before anything opens.
					Device.OpenUri(new Uri(urlString));
				})); 
			}
		}
	}
}
