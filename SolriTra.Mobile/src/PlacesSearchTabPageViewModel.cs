/*
 * Search tab that lists venues matching the user's text. Setting SearchText broadcasts a
 * SearchTextMessage and, when the text is empty, clears the results. PerformSearch then starts
 * GetVenue and wraps its task in a NotifyTaskCompletion, which is exposed through ItemsSource.
 * GetVenue reads all venues from the ProgramMediator, filters them by the current text, wraps each
 * in a VenueCellViewModel and sets NoResults to match. Tapping a result leaves the search page and
 * opens that venue's details.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using System.Linq;

namespace SolriTra.Mobile
{
    public class PlacesSearchTabPageViewModel : BaseSearchTabViewModel, IListViewModel<VenueCellViewModel>
    {
        private readonly ProgramMediator ProgramMediator;
        private AsyncRelayCommand<VenueCellViewModel> itemTappedCommand;
        NotifyTaskCompletion<ObservableCollection<VenueCellViewModel>> _itemsSource;
        string searchText;


        public PlacesSearchTabPageViewModel([NotNull] ViewModelCommonServices services,ProgramMediator programMediator) : base(services)
        {
            Title = "Places";
            this.ProgramMediator = programMediator;
        }

        #region HomepageStatics

        /// <summary>
        /// The tap command is created once, on first access, and then reused; like the other search
        /// tabs it leaves the search page, then opens the tapped venue's details.
        /// </summary>
        public AsyncRelayCommand<VenueCellViewModel> ItemTappedCommand => itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<VenueCellViewModel>(viewModel =>
        {
            // A null tap returns an already completed task, so nothing navigates.
            if (viewModel == null)
                return Task.FromResult(true);
            NavigationService.GoBack();
            return NavigationService.NavigateTo("VenueDetails", viewModel.VenueItem);
        }));

        public NotifyTaskCompletion<ObservableCollection<VenueCellViewModel>> ItemsSource
        {
            get { return _itemsSource; }
            set { Set(() => ItemsSource, ref _itemsSource, value); }
        }


        public override string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                Set (() => SearchText, ref searchText, value);

                // Clearing the text drops the old results and hides the no-results state, but does
                // not start a search.
                if (String.IsNullOrEmpty(value))
                {
                    ItemsSource = null;
                    NoResults = false;
                }

                // Sent on every set, even when the value is unchanged or empty.
                Messenger.Default.Send<SearchTextMessage>(new SearchTextMessage{Text = value});
            }
        }

        public override void PerformSearch()
        {                   
            // Each call replaces ItemsSource with a wrapper around a new GetVenue task, so
            // bindings follow the latest search.
            ItemsSource = new NotifyTaskCompletion<ObservableCollection<VenueCellViewModel>> (GetVenue (), null);

                       

        }


        async Task<ObservableCollection<VenueCellViewModel>> GetVenue()
        {
            try
            {
				NoResults = false;
                // since refresh is an async event, give the UI some time to transition to the refreshing state
            await Task.Delay (0);

            var viewModelItems = new ObservableCollection<VenueCellViewModel> ();

            var venues = ProgramMediator.GetVenueItems ();

            // Matches case-insensitively in the current culture on name, then description, then
            // address; the text "park" keeps a venue named "Central Park". Empty text keeps every
            // venue. ToList runs the filter here, inside the try.
            if (!String.IsNullOrEmpty (SearchText)) {
                venues = venues.Where (x => 
                x.Name.Contains (SearchText, StringComparison.CurrentCultureIgnoreCase) || 
                x.Description.Contains (SearchText, StringComparison.CurrentCultureIgnoreCase) || 
                x.Address.Contains (SearchText, StringComparison.CurrentCultureIgnoreCase))
                .ToList ();
            }

                foreach (var venue in venues)
                {
                    VenueCellViewModel venueCellViewModel = ViewModelBinder.GetViewModel<VenueCellViewModel>(true);
                    venueCellViewModel.Init (venue);
                    viewModelItems.Add(venueCellViewModel);
                }

			// True only when the filter left no venues.
			NoResults = !viewModelItems.Any ();

            return viewModelItems;

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

			// Reached only after an exception. The tab then shows the no-results state and binds
			// an empty list rather than a faulted task.
			NoResults = true;
			return new ObservableCollection<VenueCellViewModel> ();
            


        }
            
        #endregion
    }
}
