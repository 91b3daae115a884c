/*
 * Shows the user's agenda as one tab per program day and loads those tabs in the background as
 * soon as the view model is built. SwitchToNowTab waits for that load and then selects today's tab
 * or the nearest end of the range. The SelectedItem setter initialises a tab before publishing it.
 * OnAfterBind and the SwitchToTab command both go through that selection, and the command then
 * broadcasts a scroll-to-now message. Further commands open the calendar link and offer adding a
 * session.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using Albevo.Mobile.Bindables;
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile
{
    public class CalendarPageViewModel : BasePageViewModel, INotifyAfterBind
    {
        private CalendarTabPageViewModel selectedItem;
        private readonly ProgramMediator ProgramMediator;

        public CalendarPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator) : base(services)
        {
            ProgramMediator = programMediator;
            Title = "My Agenda";

            LogView("MyCalendarPage");

            // The load is started here without awaiting it, and SwitchToNowTab later waits on this
            // handle.
            DayTask = new NotifyTaskCompletion<List<CalendarTabPageViewModel>>(GetCalendarDayTabs(), null);
        }

        public CalendarTabPageViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                try
                {
                    if (value == null)
                    {
                        return;
                    }

                    // Init runs before Set, so bound views only ever see an initialised tab. Null
                    // is ignored. If Init throws, the error is logged and the previous selection
                    // stays.
                    value.Init();

                    Set(() => SelectedItem, ref selectedItem, value);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error setting SelectedItem in CalendarPageViewModel");
                }
            }
        }

        public NotifyTaskCompletion<List<CalendarTabPageViewModel>> DayTask { get; set; }

        public async void OnAfterBind()
        {
            // This is skipped while a session details page is on the stack, so coming back from it
            // keeps the chosen tab. Otherwise the current tab is re-initialised, or today's tab is
            // picked when none is selected yet.
            if (!NavigationService.NavigationStack.Any(page => page is SessionDetailsPage))
            {
                // Switch to the 'now' tab if we are showing on the CalendaryTabs screen
                if (selectedItem != null)
                {
                    selectedItem.Init();
                }
                else
                {
                    await SwitchToNowTab();
                }
            }
        }

        private async Task<List<CalendarTabPageViewModel>> GetCalendarDayTabs()
        {
            var tabs = new List<CalendarTabPageViewModel>();

            var days = await ProgramMediator.GetAllProgramDays();

            foreach (ProgramDay day in days)
            {
                // Each tab view model is looked up by the day's DateIndex as a string key and then
                // given that day's date, keeping the mediator's order.
                CalendarTabPageViewModel calendarTabPageViewModel = ViewModelBinder.GetViewModelByKey<CalendarTabPageViewModel>(day.DateIndex.ToString());
                calendarTabPageViewModel.Date = day.Date;
                tabs.Add(calendarTabPageViewModel);
            }

            return tabs;
        }

        private AsyncRelayCommand switchToTab;
        public AsyncRelayCommand SwitchToTab
        {
            get
            {
                return switchToTab ?? (switchToTab = new AsyncRelayCommand(() =>
                {
                    // The tab is selected on the UI thread; the scroll continuation runs on the
                    // captured UI context, after the tab selection has finished.
                    return SwitchToNowTab()
                        .ContinueWith(t =>
                        {
                            ScrollToNowPosition();
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                }));
            }
        }

        private RelayCommand exportCommand;
        public RelayCommand ExportCommand
        {
            get
            {
                return exportCommand ?? (exportCommand = new RelayCommand(async () =>
                {
                    LogEvent("My Calendar", EventActions.Click, EventLabels.ShareMyCalendar);

                    // The calendar URL comes from a ScheduleMediator resolved from the container
                    // at click time. It is then opened outside the app through Device.OpenUri.
                    string icsUrl = await SimpleIoc.Default.GetInstance<ScheduleMediator>().GetInternetCalendarURL();

                    Device.OpenUri(new Uri(icsUrl));
                }));
            }
        }

        private RelayCommand displayActionSheetCommand;
        public RelayCommand DisplayActionSheetCommand
        {
            get
            {
                return displayActionSheetCommand ?? (displayActionSheetCommand = new RelayCommand(async () =>
                {
                    // Session is the only option, so Cancel or any other result leaves the page
                    // where it is.
                    var result = await DialogService.DisplayActionSheet("Choose an item to add", "Cancel", null, new string[] { "Session" });

                    if (result == "Session")
                    {
                        await NavigationService.NavigateTo("SchedulePage");
                    }

                }));
            }
        }

        public async Task SwitchToNowTab()
        {
            try
            {
                // Give the binding system a moment to generate the pivot items
                await DayTask.TaskCompletion;
                await Task.Delay(250);

                var calendarTabs = DayTask.Result;
                var today = DateTime.Now.Date;

                if (calendarTabs == null || calendarTabs.Count <= 0)
                {
                    return;
                }

                // With tabs for days 3, 4 and 5, a today of day 4 selects day 4, day 10 selects
                // the last tab, and day 1 selects the first. A match needs tab dates at midnight,
                // since today has no time part.
                if (calendarTabs.First().Date <= today)
                {
                    foreach (var calendarTab in calendarTabs)
                    {
                        if (calendarTab.Date != today)
                        {
                            continue;
                        }

                        SelectedItem = calendarTab;

                        return;
                    }

                    SelectedItem = calendarTabs.LastOrDefault();
                }
                else
                {
                    SelectedItem = calendarTabs.First();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        public void ScrollToNowPosition()
        {
            // Sends the current time and the selected tab to any subscriber of
            // ScrollToItemMessage, without waiting for a reply.
            Messenger.Default.Send(new ScrollToItemMessage(DateTime.Now, SelectedItem));
        }
    }
}
