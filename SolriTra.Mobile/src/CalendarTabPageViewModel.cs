/*
 * Loads one day's schedule for a calendar tab and scrolls the tab's list to the right entry. Init
 * wraps getSchedule in a NotifyTaskCompletion, and the bound Schedule property exposes that
 * wrapper. getSchedule reads Date, so Date must be set before Init is called. ScrollToNow handles
 * ScrollToItemMessage broadcasts registered in the constructor and answers with a
 * ScrollToPositionMessage to the page. RefreshListData reloads the schedule from its source and
 * then calls Init again to rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using Albevo.Mobile.Bindables;
using Xamarin.Forms;
using SolriTra.Mobile.Helpers;
using Punchclock;



namespace SolriTra.Mobile
{
    /// <summary>
    /// A ViewModel for a Tab that contains a Calendar View
    /// </summary>
    public class CalendarTabPageViewModel : BasePageViewModel
    {
        #region Fields

        private readonly ProgramMediator ProgramMediator;
        private readonly ScheduleMediator ScheduleMediator;
        private AsyncRelayCommand<ScheduleItemViewModel> itemTappedCommand;
        private DateTime date;
		private NotifyTaskCompletion<ObservableCollection<BaseScheduleItem>> schedule;
        private RelayCommand refreshListData;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SolriTra.Mobile.CalendarTabPageViewModel"/> class.
        /// </summary>
        /// <param name="services">Services.</param>
		/// <param name="scheduleMediator">Schedule mediator</param>
		/// <param name="programMediator">Program mediator</param>
        public CalendarTabPageViewModel(ViewModelCommonServices services, ScheduleMediator scheduleMediator, ProgramMediator programMediator)
           : base(services)
        {
			ScheduleMediator = scheduleMediator;
			ProgramMediator = programMediator;
            // ScrollToItemMessage broadcasts reach ScrollToNow, which ignores messages whose
            // target day differs from this tab's Date.
            Messenger.Default.Register<ScrollToItemMessage>(this, ScrollToNow);
        }

        #region Databound Properties

        // Databound to the TimelineListView.ItemTapped event via Behavior
        public AsyncRelayCommand<ScheduleItemViewModel> ItemTappedCommand =>
            itemTappedCommand ??
            (itemTappedCommand = new AsyncRelayCommand<ScheduleItemViewModel>(sessionVM =>
            {
                // Only session cells navigate, passing the cell's Topic to the details page; other
                // item types return an already completed task so the command still yields a Task.
                if (sessionVM is SessionCellViewModel)
                {
                    return NavigationService.NavigateTo(nameof(SessionDetailsPage), ((SessionCellViewModel)sessionVM).Topic);
                }
                return Task.FromResult(true);
            }));

        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                // Changing Date does not reload Schedule by itself; Init must be called again for
                // the new day.
                if (date != value)
                {
                    Set(() => Date, ref date, value);
                }
            }
        }
		
        public NotifyTaskCompletion<ObservableCollection<BaseScheduleItem>> Schedule
        {
			get
			{
				return schedule;
			}
            set
            {
				Set(() => Schedule, ref schedule, value);
            }
        }

        #endregion

        #region Initialization

        public void Init()
        {
			// Each call replaces the wrapper so bindings see a new task; the load starts at once
			// and uses Date as it is at that moment.
			Schedule = new NotifyTaskCompletion<ObservableCollection<BaseScheduleItem>>(getSchedule());
		}

		private async Task<ObservableCollection<BaseScheduleItem>> getSchedule()
		{
			var list = new List<BaseScheduleItem>();
			try
			{
				// Collect all of the meeting, session, agenda objects with start time equaling the current calendar day
				list.AddRange(await ScheduleMediator.GetSessionsForDate(Date));

				// The three fetches run one after another; their order doesn't matter for the
				// result because the merged list is sorted by Start afterwards.
				list.AddRange(await ProgramMediator.GetAgendaItemsForDate(Date));

				list.AddRange(await ScheduleMediator.GetMeetingsForDate(Date));

				// The LastUpdated time of the stored RegistrantSchedule statistics feeds the
				// Subtitle below.
				var stats = await ProgramMediator.GetStatistics<RegistrantSchedule>();

				// Update top title item with schedule stats.
				Subtitle = string.Format("Updated {0:M/d/y h:mm tt}", stats.LastUpdated);

				// Order the ascending by time
				return new ObservableCollection<BaseScheduleItem>(list.OrderBy(s => s.Start));
			}
			catch (Exception e)
			{
				// A failure in any fetch discards the partial list, and the method returns null,
				// so Schedule.Result is null, which ScrollToNow checks for.
				HandleException(e);
			}

			return null;
		}

		#endregion

		public void ScrollToNow(ScrollToItemMessage scrollMsg)
		{
			// The message's Item must be a DateTime; only its time of day is used below.
			var scrollToDate = (DateTime)scrollMsg.Item;

			ProgramDay day = scrollMsg.Target as ProgramDay;
			// Only the tab whose Date matches the message's ProgramDay reacts, so other day tabs
			// stay where they are.
			if (day != null && day.Date == this.Date)
			{
				if (Schedule?.Result == null)
				{
					return;
				}

				// For days other than today, the target is the earliest item, because the list is
				// sorted by Start.
				var item = Schedule.Result.FirstOrDefault();

				if (Date == DateTime.Now.Date)
				{
					// Only times of day are compared: with scrollToDate at 14:30 and items at
					// 9:00, 13:00 and 15:00, the 15:00 item is chosen; if all items are earlier,
					// the last item is used. An empty list leaves item null, and the message is
					// still sent.
					item = Schedule.Result.FirstOrDefault(x => x.Start.TimeOfDay >= scrollToDate.TimeOfDay);
					if (item == null)
					{
						item = Schedule.Result.LastOrDefault();
					}
				}

				// The generic target type limits delivery to recipients registered as
				// CalendarTabPage.
				Messenger.Default.Send<ScrollToPositionMessage, CalendarTabPage>(new ScrollToPositionMessage()
				{
					Target = this,
					Item = item,
					Position = ScrollToPosition.Start,
					Animate = true
				});
			}

		}

		/// <summary>
		/// LoadData is given getScheduleFromSource as its loader at user-initiated priority; Init
		/// runs on both paths, so the list is rebuilt from whatever is stored even when the reload
		/// fails.
		/// </summary>
		private async Task RefreshData()
        {
			try
            {
				await ScheduleMediator.LoadData(getScheduleFromSource, AsyncPriority.UserInitiated);
                Init();
            }
            catch (Exception e)
            {
                HandleException(e);
                Init();
            }
        }

		Task<RegistrantSchedule> getScheduleFromSource()
		{
			return ScheduleMediator.GetAndSaveRegistrantSchedule(true);
		}

		#region Commands

        /// <summary>
        /// The async lambda needs no error handling of its own because RefreshData catches its own
        /// exceptions.
        /// </summary>
        public RelayCommand RefreshListData =>
            refreshListData ?? (refreshListData = new RelayCommand(async () => await RefreshData()));

		#endregion
	}
}
