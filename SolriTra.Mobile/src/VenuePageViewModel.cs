/*
 * Builds the venue list page. VenueCellViewModel wraps one VenueItem as an icon cell.
 * VenuePageViewModel fills Venues synchronously from ProgramMediator in its constructor and again
 * in reloadList. Tapping a cell navigates to venue details, passing that cell's VenueItem.
 */
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SolriTra.Mobile
{
	public class VenueCellViewModel : IconCellViewModel
	{

        public VenueItem VenueItem;

		public VenueCellViewModel (ViewModelCommonServices services):base(services) { }

        public void Init(VenueItem venue)
        {
			// Passes the venue name, its address and the icon name "location" to the base icon
			// cell.
			Init(
				venue.Name, 
				venue.Address,
                "location"
			);
			IconBackgroundColor = Colors.PrimaryApplicationColor;
            // Kept on the cell so ItemTappedCommand can pass the whole item to the details page.
            this.VenueItem = venue;

        }

    }

    public class VenuePageViewModel : BasePageViewModel
	{
		private readonly ProgramMediator ProgramMediator;
		public VenuePageViewModel (ViewModelCommonServices services, ProgramMediator programMediator) : base (services) 
		{ 
			this.ProgramMediator = programMediator;
			// Loaded synchronously here, so the constructor blocks until GetVenueItems returns.
			this.Venues = this.GetVenues();
		}

        private ObservableCollection<VenueCellViewModel> venues;
		public ObservableCollection<VenueCellViewModel> Venues
		{
			get { return venues; }
			set { Set(() => this.Venues, ref venues, value); }
		}

        /// <summary>
        /// On any error the exception is handled and an empty list is returned, so the page never
        /// binds to null.
        /// </summary>
        private ObservableCollection<VenueCellViewModel> GetVenues ()
        {
            try 
            {
                ObservableCollection<VenueCellViewModel> venueCells = new ObservableCollection<VenueCellViewModel>();
                var venues = this.ProgramMediator.GetVenueItems();

                foreach (var venue in venues)
                {
                    // Obtains one cell view model per venue and initialises it before adding it,
                    // so the list never holds an uninitialised cell.
                    var vm = ViewModelBinder.GetViewModel<VenueCellViewModel>(true);
                    vm.Init(venue);
                    venueCells.Add(vm);
                }
                return venueCells;
            }
            catch (Exception exc)
            {
                HandleException(exc, true);
            }
            return new ObservableCollection<VenueCellViewModel>();
        }

        public void reloadList()
        {
            // Assigning a new collection, rather than editing the old one, makes the Venues setter
            // raise a change notification.
            this.Venues = this.GetVenues();
        }

        private AsyncRelayCommand<VenueCellViewModel> itemTappedCommand;
		public AsyncRelayCommand<VenueCellViewModel> ItemTappedCommand
		{
			get
			{
                return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<VenueCellViewModel>(venueVm =>
				{
                    // A null tap returns an already completed task and navigates nowhere.
                    if (venueVm != null)
					{
                        return NavigationService.NavigateTo("VenueDetails", venueVm.VenueItem);
					}

					return Task.FromResult(true);
				}));
			}
		}

	}
}
