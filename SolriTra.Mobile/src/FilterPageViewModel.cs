/*
 * Backs the filter page by holding the loading and table visibility flags, the filter type and the
 * list of tracked filter cells that the page fills. Data is fetched through the injected mediator
 * for the current filter type. Done passes the categories of the tracked cells to the mediator,
 * refreshes the list view model that matches the filter type and navigates back. Cancel only
 * navigates back, and Reset switches off every tracked cell that is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Albevo.Mobile;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;

using System.Threading.Tasks;


namespace SolriTra.Mobile
{
	public class FilterPageViewModel: BasePageViewModel
	{
		readonly FilterMediator FilterMediator;

		bool loadingLabelVisible;
		public bool LoadingLabelVisible 
		{
			get { return loadingLabelVisible; }
			set { this.Set (() => LoadingLabelVisible, ref loadingLabelVisible, value); }
		}

		bool tableVisible;
		public bool TableVisible
		{
			get { return tableVisible; }
			set { this.Set (() => TableVisible, ref tableVisible, value); }
		}


		string text;
		public string Text
		{
			get { return text; }
			set { this.Set (() => Text, ref text, value); }
		}
       
		public List<FilterCellViewModel> FilterCellViewModels {get;set;}

		public FilterTypes FilterType {get; set; }
		RelayCommand doneCommand;
		public RelayCommand DoneCommand
		{
			get {
				// Built on first access and cached; exceptions are handled inside SaveFilters
				// rather than by the command.
				return doneCommand ?? (doneCommand = new RelayCommand(async () => await SaveFilters() ));
			}
		}

		RelayCommand cancelCommand;
		public RelayCommand CancelCommand
		{
			get {
				return cancelCommand ?? (cancelCommand = new RelayCommand(NavigationService.GoBack));
			}
		}

        RelayCommand resetCommand;
        public RelayCommand ResetCommand
        {
            get
            {
                return resetCommand ?? (resetCommand = new RelayCommand(ResetAllFilters));
            }
        }

		public FilterPageViewModel (ViewModelCommonServices services, FilterMediator filterMediator): base(services)
		{
			FilterMediator = filterMediator;

			LoadingLabelVisible = true;
			TableVisible = false;

			LogView("FilterPage");
		}

        public void SetFilterType(FilterTypes type)
        {
			FilterType = type;
        }

		public async Task<Dictionary<Category, List<Category>>>GetFilterData()
		{
			try {
					// On failure the exception is handled and an empty dictionary is returned, so
					// the page builds an empty table instead of failing.
					return await FilterMediator.GetFilterData(FilterType);

			} catch (Exception e) {
				HandleException (e, true);
			}

			return new Dictionary<Category, List<Category>> ();

		}

        /// <summary>
        /// Saves the filters.
        /// </summary>
		public async Task SaveFilters()
		{
			try {

                // With no tracked cells nothing is saved or refreshed, but the page still
                // navigates back.
                if (FilterCellViewModels != null &&
                    FilterCellViewModels.Count > 0) {
                        
					// Includes cells switched off during the visit, so their off state is saved
					// too.
					var trackedFilters = FilterCellViewModels.Select(filterCell => filterCell.FilterCategory).ToList();
					await FilterMediator.ToggleFilters(trackedFilters);

					// Filter types without a case here are saved, but nothing is refreshed or
					// logged for them.
					switch(FilterType) {
					case FilterTypes.Attendee:
						var attendeesPageViewModel = SimpleIoc.Default.GetInstance<AttendeesPageViewModel> ();
						attendeesPageViewModel.RefreshAttendeeData ();
						LogEvent ("People - Attendees", EventActions.Click, EventLabels.Filter);
						break;
					case FilterTypes.Session:
						var sessionCatalogPageViewModel = SimpleIoc.Default.GetInstance<SessionCatalogPageViewModel> ();
						sessionCatalogPageViewModel.RefreshSessionData ();
						LogEvent ("Schedule", EventActions.Click, EventLabels.Filter);
						break;
					case FilterTypes.Company:
						var exhibitorsTabPageViewModel = SimpleIoc.Default.GetInstance<ExhibitorsTabPageViewModel> ();
						exhibitorsTabPageViewModel.RefreshCompanyData ();
						LogEvent ("Exhibitors", EventActions.Click, EventLabels.Filter);
						break;
					}
                }
                // Inside the try, so a failed save leaves the user on the page.
                NavigationService.GoBack();

			} catch (Exception e) {
				HandleException (e, true);
			}
		}
        /// <summary>
        /// Reset All Filters.
        /// </summary>
		public void ResetAllFilters()
		{
			try {
			    // The list is null until the page has appeared and assigned it.
			    if (FilterCellViewModels != null && FilterCellViewModels.Count > 0)
			    {
				    foreach (var filterCell in FilterCellViewModels)
				    {
					    // Only cells that are on are touched; cells already off keep their values.
					    if (filterCell.FilterCategory.On)
					    {
						    filterCell.FilterCategory.On = false;
						    filterCell.IsToggled = false;
					    }
				    }
			    }
			} catch (Exception e) {
				HandleException (e, true);
			}
		}
	}
}
