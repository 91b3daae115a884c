/*
 * Builds the list of map-search category cells for the city page from the primary venue's
 * location. The constructor creates an empty CityPOICells collection and then calls Init, which
 * reads the venue from ProgramMediator. If both coordinates parse, Init adds ten cells whose
 * queries carry the coordinates; otherwise it adds four cells whose queries name the venue
 * address. Each cell comes from ViewModelBinder and is set up through its own Init. A tap goes
 * through ItemTappedCommand, which logs the category and runs that cell's ItemSelectedCommand.
 */
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Albevo.Mobile;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Lists nearby-place categories that open a map search around the primary venue.
    /// </summary>
    public class CityPageModel : BasePageViewModel
    {

		/// <summary>
		/// Supplies the primary venue that Init reads; it is set in the constructor before Init
		/// runs.
		/// </summary>
		private readonly ProgramMediator ProgramMediator;

		public CityPageModel(ViewModelCommonServices services, ProgramMediator programMediator) : base(services) 
		{
			this.ProgramMediator = programMediator;
			// Must be created before Init, because Init only adds to this collection and would
			// throw on a null one.
			this.CityPOICells = new ObservableCollection<IconCellViewModel>();
			// Init appends to CityPOICells, so each call adds another set of cells.
			this.Init();
		}

		/// <summary>
		/// Setting a new collection goes through Set, so bound views are told about the
		/// replacement.
		/// </summary>
		public ObservableCollection<IconCellViewModel> CityPOICells
        {
            get { return cityPOICells; }
            set { Set(() => this.CityPOICells, ref cityPOICells, value); }
        }
		ObservableCollection<IconCellViewModel> cityPOICells;

		public AsyncRelayCommand<CityPageCellViewModel> ItemTappedCommand
		{
			get
			{
				// Built on first read and cached in itemTappedCommand, so every later read returns
				// the same command.
				return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<CityPageCellViewModel>(cityPageCellViewModel =>
					{
						// A null cell, or a cell without an ItemSelectedCommand, is ignored and
						// nothing is logged.
						if (cityPageCellViewModel != null && cityPageCellViewModel.ItemSelectedCommand != null)
						{
							// The label is EventLabels.CategoryClicked followed directly by the
							// cell title, such as "Hotels".
							LogEvent("Places - City", EventActions.Click, EventLabels.CategoryClicked + cityPageCellViewModel.Title);
							cityPageCellViewModel.ItemSelectedCommand.Execute(null);
						}

						// The work above runs synchronously, so an already completed task is
						// returned.
						return Task.FromResult(true);
					}));
			}
		}

		AsyncRelayCommand<CityPageCellViewModel> itemTappedCommand;

        /// <summary>
        /// With no primary venue, no cells are added. Only a FormatException is caught here, so
        /// other errors reach the caller, which is the constructor.
        /// </summary>
        public void Init()
        {
			// The venue is fetched again on each call, so a later call to Init reflects the
			// current primary venue.
			VenueItem venue = ProgramMediator.GetPrimaryVenueItem();

			if (venue != null)
			{
				try
				{
                    // The stored coordinates use a dot as decimal separator, whatever the device's
                    // culture; coordinates that cannot be parsed use the address fallback below.
                    double latitude = Double.Parse(venue.Latitude, CultureInfo.InvariantCulture);
                    // Both values are parsed before any cell is added, so a parse failure leaves
                    // no coordinate cells behind the fallback. A null coordinate string raises
                    // ArgumentNullException rather than FormatException, so it is not caught here.
                    double longitude = Double.Parse(venue.Longitude, CultureInfo.InvariantCulture);

                    var cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    // Every cell gets the same query prefix plus the parsed coordinates, with
                    // longitude passed before latitude.
                    cityViewModel.Init("Hotels", "View on Map", "hotel", "?q=hotels", longitude, latitude);
                    // Cells appear in the order they are added: hotels first and parking last.
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Restaurants", "View on Map", "restaurant", "?q=Restaurants", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("ATMs", "View on Map", "atm", "?q=ATMs", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Attractions", "View on Map", "attraction", "?q=Tourist Attractions", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Coffee", "View on Map", "coffee", "?q=Coffee shops", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Bars", "View on Map", "bars", "?q=Bars", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Banks", "View on Map", "banks", "?q=Banks", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Museums", "View on Map", "museum", "?q=Museums", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Hospitals", "View on Map", "hospital", "?q=Hospitals", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Parking", "View on Map", "parking", "?q=Parking", longitude, latitude);
                    this.CityPOICells.Add(cityViewModel);
				}
				catch (FormatException fe)
				{
                    // The exception is reported first, and the fallback cells are then built
                    // anyway.
                    HandleException(fe);
					// When the coordinates cannot be parsed, the searches use the venue address
					// instead. This fallback has only four categories.
					var formattedAddress = venue.Address;

					// For example, "Main St 10001" has 13 characters, so on iOS it becomes "
					// 10001". A null address is left as is, so the query ends with "near " and
					// nothing after it.
					if (Device.OS == TargetPlatform.iOS && formattedAddress != null && formattedAddress.Length > 6)
					{
						// On iOS only the last six characters of a longer address are used.
						formattedAddress = formattedAddress.Substring(formattedAddress.Length - 6);
					}

                    var cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    // This overload gets no coordinates; the location is carried only by the text
                    // of the query.
                    cityViewModel.Init("Hotels", "View on Map", "hotel", "?q=hotels near " + formattedAddress);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Restaurants", "View on Map", "restaraunts", "?q=Restaurants near " + formattedAddress);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("ATMs", "View on Map", "atm", "?q=ATMs near " + formattedAddress);
                    this.CityPOICells.Add(cityViewModel);

                    cityViewModel = ViewModelBinder.GetViewModel<CityPageCellViewModel>(true);
                    cityViewModel.Init("Attractions", "View on Map", "attractions", "?q=Tourist Attractions near " + formattedAddress);
                    this.CityPOICells.Add(cityViewModel);
				}
			}
        }

    }
}
