/*
 * Drives a paged, date-grouped session list for the catalog page. GetSessionData asks
 * ProgramMediator for one page of filtered topics and groups them by start date. It then either
 * returns them as a new collection or appends them to the collection already shown, and
 * SessionLoader exposes that task to the view. The nextPage counter is shared between refresh and
 * load-more: RefreshSessionData sets it to zero, and each fetch that returns advances it. The
 * commands log an event and then navigate, reset filters, reload data or send a scroll message to
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using SolriTra.Mobile.Framework;
using SolriTra.Mobile;
using Albevo.Mobile.Collections;
using GalaSoft.MvvmLight;

namespace SolriTra.Mobile
{
    public class SessionCatalogPageViewModel : BasePageViewModel, INotifyBeforeBind
    {
        readonly ProgramMediator ProgramMediator;

        /// <summary>
        /// Number of topics requested per fetch. It is also the divisor in the load-more check.
        /// </summary>
        private const int pageSize = 40;
        /// <summary>
        /// Zero-based index of the next page to request. It advances only after
        /// GetFilteredTopicsByPage returns without throwing, so a failed fetch asks for the same
        /// page next time.
        /// </summary>
        private int nextPage;

        private NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>> sessionLoader;

        public SessionCatalogPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator)
			: base(services)
        {
            ProgramMediator = programMediator;
			Title = "SESSION CATALOG";
            // Loading starts here, so SessionLoader is non-null once construction ends.
            // OnBeforeBind and the commands read it without a null check.
            RefreshSessionData();
            LogView("SessionCatalogPage");
        }

        public NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>> SessionLoader
        {
            get { return sessionLoader; }
            set { Set(() => SessionLoader, ref sessionLoader, value); }
        }

        RelayCommand goToCurrentSessionCommand;

        public RelayCommand GoToCurrentSessionCommand
        {
            get
            {
                return goToCurrentSessionCommand ??
                       (goToCurrentSessionCommand = new RelayCommand(ScrollToCurrentSession));
            }
        }

        AsyncRelayCommand<SessionCellViewModel> itemTappedCommand;

        public AsyncRelayCommand<SessionCellViewModel> ItemTappedCommand
        {
            get
            {
                // A null tapped item returns an already completed task, so nothing is logged and
                // no navigation happens.
                return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<SessionCellViewModel>(sessionVM =>
                    {
                        if (sessionVM != null)
                        {
                            LogEvent("Schedule", EventActions.Click, string.Format("{0}: {1}", EventLabels.SessionDetails, sessionVM.Title));
                            return NavigationService.NavigateTo("SessionDetailsPage", sessionVM.Topic);
                        }
                        return Task.FromResult(true);
                    }));
            }
        }

        public void OnBeforeBind()
        {
            // The reload runs only when the previous load has finished, so binding during a
            // pending load does not start a second fetch.
            if (SessionLoader.IsCompleted)
            {
                RefreshSessionData();
            }
        }

        public void RefreshSessionData()
        {
            nextPage = 0;
            if (SessionLoader == null)
            {
                // The wrapper is created only on the first call. Later calls restart the same
                // instance, so the SessionLoader property keeps the object the view is bound to.
                SessionLoader = new NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>>(GetSessionData(), null);
            }
            else
            {
                SessionLoader.Start(GetSessionData(), false);
            }
        }

        RelayCommand loadMoreSessionsCommand;

        public RelayCommand LoadMoreSessionsCommand
        {
            get
            {
                // The shown Result is passed in, so the new page is appended to it rather than
                // replacing it. The load-more check compares whole pages: with 80 topics loaded
                // and nextPage 2, 80 / 40 = 2, so more may exist. With 75 topics, 75 / 40 = 1, so
                // the command stays disabled.
                return loadMoreSessionsCommand ?? (loadMoreSessionsCommand = new RelayCommand(
                                                    () => { SessionLoader.Start(GetSessionData(SessionLoader.Result), true); }, 
                                                    () => SessionLoader.IsCompleted && (SessionLoader.Result.Sum(g => g.Count) / pageSize) == nextPage));
            }
        }

        protected override void OnNavigating(string pageKey)
        {
            base.OnNavigating(pageKey);

            if (pageKey == "MyCalendarPage")
            {
                LogEvent("Schedule", EventActions.Click, EventLabels.QuickMyCalendar);
            }
        }

        RelayCommand resetFiltersCommand;

        public RelayCommand ResetFiltersCommand
        {
            get
			{
				return resetFiltersCommand ??
                (resetFiltersCommand = new RelayCommand(async () => 
					{
						LogEvent("Schedule", EventActions.Click, EventLabels.ResetAllFilters);
						await ResetAllFilters();
					}));
			}
        }

        RelayCommand<Topic> itemSelectedCommand;

        public RelayCommand<Topic> ItemSelectedCommand
        {
            get
            {
                return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<Topic>(topic =>
                    {
                        LogEvent("Schedule", EventActions.Click, string.Format("{0}: {1}", EventLabels.SessionDetails, topic.Title));
                        NavigationService.NavigateTo("SessionDetailsPage", topic);
                    }));
            }
        }

        RelayCommand filterButtonCommand;

        public RelayCommand FilterButtonCommand
        {
            get
            {
                return filterButtonCommand ?? (filterButtonCommand = new RelayCommand(() =>
                    {
                        LogEvent("Schedule", EventActions.Click, EventLabels.Filter);
                        NavigationService.NavigateTo("FilterPage", FilterTypes.Session);
                    }));
            }
        }

        /// <summary>
        /// With no collection given, it returns the freshly grouped page. Otherwise it merges the
        /// page into the given collection and returns that collection. Each page is ordered by
        /// Start before grouping, so only a day that spans a page boundary needs joining. For
        /// example, if page 0 ends with three topics on a date and page 1 starts with two on the
        /// same date, that last group grows to five.
        /// </summary>
        async Task<ObservableCollection<Grouping<DateTime, Topic>>> GetSessionData(ObservableCollection<Grouping<DateTime, Topic>> groupedTopics = null)
        {
            try
            {
                var topics = await ProgramMediator.GetFilteredTopicsByPage(nextPage, pageSize);
                nextPage++;

                Log.Debug("GetSessionData end: Session count: {0}", topics.Count);

                var query = topics.OrderBy(x => x.Start).GroupBy(x => x.Start.Date);

                var currentData = new ObservableCollection<Grouping<DateTime, Topic>>(query.Select(x => new Grouping<DateTime, Topic>(x.Key, x)));

                if (groupedTopics == null)
                {
                    groupedTopics = currentData;
                }
                else
                {
                    foreach (Grouping<DateTime, Topic> grouping in currentData)
                    {
                        // Each new group is checked against whatever group is last at that moment,
                        // which is the one just added on later passes.
                        if (groupedTopics[groupedTopics.Count - 1].Key == grouping.Key)
                        {
                            groupedTopics[groupedTopics.Count - 1].AddRange(grouping);
                        }
                        else
                        {
                            groupedTopics.Add(grouping);
                        }
                    }
                }

                DataStatistics stats = await ProgramMediator.GetStatistics<Topic>();
                // The subtitle shows when topic data was last updated, as reported by the
                // mediator's statistics.
                Subtitle = string.Format("Updated {0:M/d/y h:mm tt}", stats.LastUpdated);

                Log.Info("REFRESHING SESSION LIST DATA END GetSessionData From DB {0}", DateTime.Now);

                return groupedTopics;
            }
            catch (Exception ex)
            {
                // Any failure is handled here, and the method then returns an empty collection
                // instead of throwing to the loader.
                HandleException(ex, true);
            }
			return new ObservableCollection<Grouping<DateTime, Topic>>();
        }

		async Task ResetAllFilters()
		{
			try
			{
				var reset = await ProgramMediator.ResetAllFilters();

                // The list is rebuilt only when the mediator reports that the filters were
                // actually reset.
                if (reset)
                {
                    RefreshSessionData();
                    LogEvent("Schedule", EventActions.Click, EventLabels.ResetAllFilters);
                }
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

        public void ScrollToCurrentSession()
		{
            try
			{
                LogEvent("Schedule", EventActions.Click, EventLabels.Now);

                //if data is not loaded then exit 
                if (!SessionLoader.Result.Any())
                {
                    return;
                }

                DateTime currentTime = DateTime.Now;

                // Each Key is a date at midnight, so ordering by Key minus now is the same as
                // ordering days from earliest to latest.
                IOrderedEnumerable<Grouping<DateTime, Topic>> sortedGroup = this.SessionLoader.Result.OrderBy(grp => grp.Key - currentTime);
                // The chosen group is the earliest day that still has a session which has not
                // finished.
                var nextGroup = sortedGroup.FirstOrDefault(g => g.Any(a => a.Finish > currentTime));
                // If every session has finished, the fallback is the last topic of the last day.
                var nextSession = sortedGroup.Last().LastOrDefault();

                if (nextGroup != null)
                {
                    // Within that day, it picks the earliest-starting session that has not
                    // finished. At 10:30, with sessions at 9–10, 10–11 and 11–12, the 10–11
                    // session is chosen.
                    nextSession = nextGroup.OrderBy(s => s.Start - currentTime).Where(a => currentTime <= a.Finish).FirstOrDefault();
                }

                // The message is addressed by type to SessionCatalogPage recipients, which do the
                // actual scrolling.
                Messenger.Default.Send<ScrollToPositionMessage, SessionCatalogPage>(new ScrollToPositionMessage { Item = nextSession, Group = nextGroup, Position = ScrollToPosition.Start, Animate = true });
            }
			catch (Exception ex)
			{
			    HandleException(ex, true);
			}
		}

        RelayCommand refreshListData;

        public RelayCommand RefreshListData
        {
            get
            {
                return refreshListData ?? (refreshListData = new RelayCommand(async () => 
					{
						LogEvent("Schedule", EventActions.Click, EventLabels.ResetAllFilters);
						// The sessions are fetched again from the server before the list is rebuilt.
						try { await ProgramMediator.LoadData(GetSessions); } catch (Exception ex) { HandleException(ex, true); }
						RefreshSessionData();
					}));
            }
        }

        /// <summary>
        /// Passed as a delegate, so LoadData decides when the sessions are requested.
        /// </summary>
        Task<List<Topic>> GetSessions()
        {
            return ProgramMediator.GetSessions();
        }
    }
}
