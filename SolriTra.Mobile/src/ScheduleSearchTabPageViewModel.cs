/*
 * Session search tab with paging. A search loads the first page of matching sessions from the
 * program mediator, groups them by calendar day, and exposes them through ItemsSource.
 * LoadMoreSessionsCommand fetches the next page and merges it into the same collection, so the
 * bound list grows in place. Search text is shared with the other tabs through the messenger, and
 * selecting or tapping a session opens its details.
 */
using SolriTra.Mobile.Framework;
using System.Collections.ObjectModel;
using Albevo.Mobile.Bindables;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;
using Albevo.Mobile.Collections;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public class ScheduleSearchTabPageViewModel : BaseSearchTabViewModel
    {
        readonly ProgramMediator ProgramMediator;

        public ScheduleSearchTabPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator) : base(services)
        {
            this.ProgramMediator = programMediator;
        }



        const int pageSize = 10;

        /// <summary>
        /// The page counter starts at 1 and is reset by each new search. It advances only after the
        /// mediator returns, so a failed request retries the same page.
        /// </summary>
        int nextPage = 1;

        string _searchText;

        /// <summary>
        /// Load-more restarts the existing task wrapper and passes in its current result, so
        /// GetData appends to that collection. The command can run only after the previous load has
        /// completed, which stops a second page from being requested while one is still loading.
        /// </summary>
        public RelayCommand LoadMoreSessionsCommand { get { return this.loadMoreSessionsCommand ?? (this.loadMoreSessionsCommand = new RelayCommand(() => this.ItemsSource.Start(this.GetData(this.ItemsSource.Result), keepExistingResult: true), () => this.ItemsSource.IsCompleted)); } }
        RelayCommand loadMoreSessionsCommand;

        public override void PerformSearch()
        {
            // The page is reset before ItemsSource is replaced, so a new search starts at the
            // first page instead of continuing the paging of the last search.
            nextPage = 1;
            ItemsSource = new NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>>(this.GetData());
        }

        public override string SearchText
        {
            get { return this._searchText; }
            set
            {
                this.Set(() => SearchText, ref this._searchText, value);
                if (string.IsNullOrEmpty(value))
                {
                    ItemsSource = null;
                    NoResults = false;
                }
                Messenger.Default.Send(new SearchTextMessage { Text = value });
            }
        }

        public ScheduleItemViewModel SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                var sessionCell = value as SessionCellViewModel;
                // Navigation happens only for a non-null item that differs from the stored one.
                // The field is then cleared after the change notification, so picking the same row
                // again still counts as a new selection.
                if (value != null && value != this.selectedItem)
                    this.TopicSelected(sessionCell.Topic);

                this.Set(() => this.SelectedItem, ref this.selectedItem, value);
                this.selectedItem = null;
            }
        }


        AsyncRelayCommand<SessionCellViewModel> itemTappedCommand;
        public AsyncRelayCommand<SessionCellViewModel> ItemTappedCommand
        {
            get
            {
                return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<SessionCellViewModel>((viewModel) =>
                {
                    // Logs the session title with the click before opening the session; a null
                    // item does nothing.
                    if (viewModel != null)
                    {                        
                        LogEvent("Schedule", EventActions.Click, string.Format("{0}: {1}",EventLabels.SessionDetails, viewModel.Title));
                        this.TopicSelected(viewModel.Topic);
                    }

                    return Task.FromResult(true);
                }));
            }
        }



        public NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>> ItemsSource
        {
            get { return this.itemsSource; }
            set { this.Set(() => ItemsSource, ref this.itemsSource, value); }
        } NotifyTaskCompletion<ObservableCollection<Grouping<DateTime, Topic>>> itemsSource;

        ScheduleItemViewModel selectedItem;

        void TopicSelected(Topic value)
        {
            NavigationService.GoBack();
            NavigationService.NavigateTo("SessionDetailsPage", value);
        }

        public async Task<ObservableCollection<Grouping<DateTime, Topic>>> GetData(ObservableCollection<Grouping<DateTime, Topic>> groupedTopics = null)
        {
            try
            {
                NoResults = false;              
                Log.Debug("GetSessionData begin");
                List<Topic> topics = await ProgramMediator.SearchSessionsFromAPI(SearchText, nextPage, pageSize);
                nextPage++;

                Log.Debug("GetSessionData end: Session count: {0}", topics.Count);
                // Sorting by start time before grouping by date keeps each day's sessions in time
                // order and the days in ascending order.
                var query = from x in topics orderby x.Start group x by x.Start.Date;

                var allGroupedSessions = new ObservableCollection<Grouping<DateTime, Topic>>(query.Select(x => new Grouping<DateTime, Topic>(x.Key, x)));

                if (groupedTopics == null)
                {
                    groupedTopics = allGroupedSessions;
                }
                else
                {
                    // Pages arrive in start order, so only the last existing group can share a
                    // date with the new page. For example, with groups for day 1 and day 2 and a
                    // new page covering days 2 and 3, the day 2 sessions are appended to the last
                    // group and day 3 becomes a new group.
                    foreach (var group in allGroupedSessions)
                    {
                        if (groupedTopics[groupedTopics.Count - 1].Key == group.Key)
                        {
                            groupedTopics[groupedTopics.Count - 1].AddRange(group);
                        }
                        else
                        {
                            groupedTopics.Add(group);
                        }
                    }
                }

                NoResults = !groupedTopics.Any();
                return groupedTopics;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // On an exception a load-more keeps the pages already loaded; a new search has none.
            NoResults = groupedTopics == null || !groupedTopics.Any();
            return groupedTopics ?? new ObservableCollection<Grouping<DateTime, Topic>>();

        }
    }
}
