/*
 * Shows an expo floor map with company booths and a popup for the selected company.
 * Init(ExpoMapItem) sets the map source and title and starts loading booths. Init(Company) first
 * fetches that company's map, waits for the booth list, selects the company's booth and sends a
 * scroll message so the view centres it. Each booth rectangle is built from two corner coordinate
 * items per company. Selecting a booth sets SelectedCompany and places PopupRectangle relative to
 * the booth; ClearPopupCommand hides the popup, and GoToDetailCommand reads SelectedCompany, so it
 * needs a selection to exist.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Albevo.Mobile.Bindables;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Albevo.Mobile.Domain;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public class ExpoPageViewModel : BasePageViewModel
    {
        public Company selectedCompany;

		string mapSource;
		public string MapSource
		{
			get { return mapSource; }
			set { Set(() => MapSource, ref mapSource, value); }
		}

		public ExpoMapItem MapItem { get; private set; }

		NotifyTaskCompletion<ObservableCollection<CompanyBooth>> companyLocations;
		public NotifyTaskCompletion<ObservableCollection<CompanyBooth>> CompanyLocations
		{
			get
			{
				return companyLocations;
			}
			set
			{
				Set (() => CompanyLocations, ref companyLocations, value);
			}
		}

		private readonly SponsorExhibitorsMediator CompaniesMediator;

        public Company SelectedCompany
        {
            get
            {
                return selectedCompany;
            }
            set
            {
                Set(() => SelectedCompany, ref selectedCompany, value);
            }
        }

        private Rectangle popupRectangle;
        public Rectangle PopupRectangle
        {
            get
            {
                return popupRectangle;
            }
            set
            {
                Set(() => PopupRectangle, ref popupRectangle, value);
            }
        }

        public bool showPopup;
        public bool ShowPopup
        {
            get
            {
                return showPopup;
            }
            set
            {
                Set(() => ShowPopup, ref showPopup, value);
            }
        }

		public ExpoPageViewModel (ViewModelCommonServices services, SponsorExhibitorsMediator companiesMediator) : base(services)
		{
			CompaniesMediator = companiesMediator;
		}

        //These dimensions must match the popup box frame set in the xaml, spacing parameters are used to position the popup and match arrow position
        const double PopupHeight = 100;
        const double PopupWidth = 90;
        const double PopupHSpacing = 60;
        const double PopupWidthAdjust = 6;
        const double PopupVSpacing = 120;
        
        RelayCommand<CompanyBooth> selectCompanyCommand;
        public RelayCommand<CompanyBooth> SelectCompanyCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return selectCompanyCommand ?? (selectCompanyCommand = new RelayCommand<CompanyBooth>(selectCompany));
            }
        }

		public async void Init(Company company)
		{
			try
			{
				MapItem = await CompaniesMediator.GetExpoMapForCompany(company);
				Init(MapItem);
				// Waits for the booth list started by Init(MapItem), because selectCompany looks
				// the company up in CompanyLocations.Result.
				await CompanyLocations.Task;
				var companyBooth = getCompanyBooth (company);
				selectCompany (companyBooth);
				// Offsets centre the booth's top-left corner on screen, e.g. booth X 900 with
				// screen width 400 gives scrollX 700.
				var scrollX = companyBooth.BoothCoordinates.X - App.ScreenWidth/2;
				var scrollY = companyBooth.BoothCoordinates.Y - App.ScreenHeight/2;
				// The company Id is the message token, so only recipients registered with that
				// token receive it.
				Messenger.Default.Send(new ScrollToCoordinatesMessage() { Coordinates = new Point (scrollX, scrollY) }, company.Id);
			}
			catch (Exception exc)
			{
				HandleException (exc, true);
			}
		}

		public void Init(ExpoMapItem map)
		{
			MapItem = map;
			MapSource = map.Url;
			Title = MapItem.Name;

			// getCompanies reads MapItem, so MapItem must be assigned before this line runs.
			CompanyLocations = new NotifyTaskCompletion<ObservableCollection<CompanyBooth>>(getCompanies(), null);
		}

		CompanyBooth getCompanyBooth (Company company)
		{
			// Each company needs both a "Top Corner" and a "Bottom Corner" item; their values are
			// parsed as coordinates.
			var topCorner = CompaniesMediator.GetExpoMapCoordinateItemForCompany(company, "Top Corner");
			var bottomCorner = CompaniesMediator.GetExpoMapCoordinateItemForCompany(company, "Bottom Corner");

			var topCoordinates = topCorner.GetValueAsCoordinates();
			var topX = topCoordinates.X;
			var topY = topCoordinates.Y;

			var bottomCoordinates = bottomCorner.GetValueAsCoordinates();
			var botX = bottomCoordinates.X;
			var botY = bottomCoordinates.Y;

			// Width and height are corner differences, e.g. top (100,50) and bottom (160,90) give
			// a 60 by 40 rectangle at (100,50).
			return new CompanyBooth(company, new Rectangle(topX, topY, botX-topX, botY-topY));
		}

		/// <summary>
		/// A failure while fetching companies is logged and an empty collection is returned, so
		/// this method never yields null.
		/// </summary>
		async Task<ObservableCollection<CompanyBooth>> getCompanies ()
		{
			try
			{
				var companies = await CompaniesMediator.GetCompaniesForMap(MapItem);

				var companyBooths = new ObservableCollection<CompanyBooth>();

				foreach (var company in companies) 
				{
					// A company whose corners cannot be read is left off the map; the others stay.
					try { companyBooths.Add(getCompanyBooth(company)); }
					catch (Exception e) { Log.Error (e, "Error in ExpoPageViewModel.getCompanyBooth"); }
				}

				return companyBooths;
			}
			catch (Exception e)
			{
				Log.Error (e, "Error in ExpoPageViewModel.getCompanies");
			}

			return new ObservableCollection<CompanyBooth> ();
		}

        void selectCompany(CompanyBooth companyBooth)
        {
            SelectedCompany = companyBooth.Company;

            // First throws if no booth in the loaded list has the selected company's Id.
            var boothCoords = CompanyLocations.Result.First(c => c.Company.Id == SelectedCompany.Id).BoothCoordinates;

            // A booth closer than PopupVSpacing (120) to the map top gets the popup below it. For
            // example, booth Y 50 with height 40 gives popup Y 110, which is 20 below the booth's
            // bottom edge. Otherwise booth Y 300 gives popup Y 180, so the popup spans 180 to 280,
            // just above the booth. The width grows with the name: 90 plus 6 per character, so a
            // 10-character name gives 150.
            if (boothCoords.Y - PopupVSpacing < 0)
            {
                PopupRectangle = new Rectangle(boothCoords.X - PopupHSpacing, boothCoords.Y + PopupVSpacing - PopupHeight + boothCoords.Height, PopupWidth + PopupWidthAdjust * SelectedCompany.Name.Length, PopupHeight);
            }
            else
            {
                PopupRectangle = new Rectangle(boothCoords.X - PopupHSpacing, boothCoords.Y - PopupVSpacing, PopupWidth + PopupWidthAdjust * SelectedCompany.Name.Length, PopupHeight);
            }

			ShowPopup = true;
        }

        private RelayCommand clearPopupCommand;
        public RelayCommand ClearPopupCommand
        {
            get
            {
                return clearPopupCommand ?? (clearPopupCommand = new RelayCommand(clearPopup));
            }
        }

        void clearPopup()
        {
            // Clearing the selection and hiding the popup together keeps the popup from showing
            // with no company behind it.
            SelectedCompany = null;
            ShowPopup = false;
        }

        private RelayCommand goToDetailCommand;
        public RelayCommand GoToDetailCommand
        {
            get
            {
                return goToDetailCommand ?? (goToDetailCommand = new RelayCommand(goToDetail));
            }
        }

        void goToDetail()
        {
			// Both the logged label and the navigation read SelectedCompany, set by selectCompany.
			LogEvent("Places - Expo",EventActions.Click, EventLabels.POIDetailsClicked + SelectedCompany.Name);
            NavigationService.NavigateTo("CompanyDetails", SelectedCompany.Id);
        }

        /// <summary>
        /// A new command is built on every get; it navigates by the given id without touching the
        /// current selection.
        /// </summary>
        public RelayCommand<Guid> NavigateToCompanyDetail
        {
            get
            {
                return new RelayCommand<Guid>((Guid companyID) =>
                {
                    NavigationService.NavigateTo("CompanyDetails", companyID);
                });
            }
        }
    }
}
