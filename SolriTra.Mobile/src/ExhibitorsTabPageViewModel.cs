/*
 * Shows the exhibitors list, grouped by the first letter of each exhibitor's name. Company records
 * come from the mediator and are wrapped in cell view models. They are sorted by title, grouped,
 * and published through GroupedCompanies as a task-backed value. The constructor starts the first
 * load. The reset and refresh commands ask the mediator to change its data first and then reload
 * through RefreshCompanyData. Tapping an item opens the company details page, and the filter
 * button opens the filter page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using GalaSoft.MvvmLight;

namespace SolriTra.Mobile
{
    public class ExhibitorsTabPageViewModel : BasePageViewModel
	{
        /// <summary>
        /// Assigned once in the constructor. It is the only source of company data, filter resets
        /// and API fetches here.
        /// </summary>
        private readonly SponsorExhibitorsMediator ExhibitorsMediator;

        #region Commands
		AsyncRelayCommand<ExhibitorsCellViewModel> itemTappedCommand;

		public AsyncRelayCommand<ExhibitorsCellViewModel> ItemTappedCommand
		{
			get{ 
				// Built on first read and cached in the field. A null item does nothing but return
				// a completed task, so the async command always has something to await.
				return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<ExhibitorsCellViewModel>((exhibitorVm) => {
                    if(exhibitorVm != null)
                    {
                        LogEvent("Exhibitors", EventActions.Click, EventLabels.ExhibitorClicked + exhibitorVm.Title);
                        // The company's id is the navigation parameter for the details page.
                        return NavigationService.NavigateTo("CompanyDetails", exhibitorVm.CompanyId);
                    }
                    return Task.FromResult(true);
                }));
			}
		}
		#endregion
        Albevo.Mobile.Bindables.NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> groupedCompanies;

		#region Properties
        public NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> GroupedCompanies
        {
			get{ 
				return groupedCompanies;
			}
			set{
				// Set only stores the value and raises a change notification when it differs.
				// Every refresh assigns a new wrapper instance, so the view is always notified.
				Set(() => GroupedCompanies, ref groupedCompanies, value);
			}
        }
        #endregion

        #region Commands

        RelayCommand filterButtonCommand;

        /// <summary>
        /// Gets the command that gets triggered when user taps on the filter button.
        /// </summary>
        public RelayCommand FilterButtonCommand
        {
            get
            {
                return filterButtonCommand ?? (filterButtonCommand =
                    new RelayCommand(() => {
                        NavigationService.NavigateTo("FilterPage", FilterTypes.Exhibitors);
                    }));
            }
        }

        RelayCommand resetFiltersCommand;

        /// <summary>
        /// Gets the command that gets triggered when user taps on reset filters button.
        /// </summary>
        public RelayCommand ResetFiltersCommand
        {
            get
            {
                return resetFiltersCommand ?? (resetFiltersCommand =
                    new RelayCommand(async () => await ResetAllFilters()));
            }
        }

        public void RefreshCompanyData()
        {
            // GetExhibitorData is not awaited here: the pending task goes straight into the
            // wrapper and this method returns before loading finishes.
            GroupedCompanies = new NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>>(GetExhibitorData());
        }

		async Task<ObservableCollection<Grouping<string,ExhibitorsCellViewModel>>> GetExhibitorData()
        {
            var allExhibitorsViewModels = new List<ExhibitorsCellViewModel>();

            try
            {
                List<Company> allExhibitors = await ExhibitorsMediator.GetFilteredCompanies();

                Log.Debug("GetExhibitorData - Count: {0}", allExhibitors?.Count);

                // A null or empty result skips the grouping and falls through to the empty
                // collection at the end.
                if (allExhibitors != null && allExhibitors.Count > 0)
                {
                    foreach (Company company in allExhibitors)
                    {
                        var vm = ViewModelBinder.GetViewModel<ExhibitorsCellViewModel>(isCacheable:true);
                        vm.Init(company);
                        allExhibitorsViewModels.Add(vm);
                    }

                    // Titles are sorted before grouping, so each group keeps them in title order.
                    // For example, "3M", "acme" and "Beta" give the groups "#", "A" and "B", each
                    // with one exhibitor.
                    var sortedExhibitors = new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>(allExhibitorsViewModels.OrderBy(sp => sp.Title)
                        .GroupBy(sp =>
                        {
                            var c = sp.Title[0];

                            // Titles starting with a digit share the "#" group. Letters are
                            // upper-cased, so "acme" and "Apex" both land under "A".
                            return char.IsNumber(c) ? '#' : char.ToUpper(c);
                        })
                        .Select(x => new Grouping<string, ExhibitorsCellViewModel>(x.Key.ToString(), x)));

                    return sortedExhibitors;
                }
            }
            catch (Exception ex)
            {
                // Failures are handed to HandleException instead of faulting the task, and the
                // caller still gets an empty collection.
                HandleException(ex);
            }

            return new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>();
        }

        async Task ResetAllFilters()
        {
            try
            {
                var filtersReset = await ExhibitorsMediator.ResetAllFilters();

                // The list is reloaded and the event logged only when the mediator reports a
                // reset. On false, the current list stays as it is.
                if(filtersReset)
                {
                    RefreshCompanyData();

                    LogEvent("Exhibitors", EventActions.Click, EventLabels.ResetAllFilters);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        RelayCommand refreshListData;
        /// <summary>
        /// Gets the command that refreshes data from the API.
        /// </summary>
        public RelayCommand RefreshListData
        {
            get
            {
                return refreshListData ?? (refreshListData =
                    new RelayCommand(async () => {
                        try
                        {
                            // The fetch is awaited before reloading so the reload reads the new
                            // data. If the fetch throws, no reload happens.
                            await ExhibitorsMediator.FetchCompaniesFromAPI();

                            RefreshCompanyData();
                        }
                        catch (Exception ex)
                        {
                            HandleException(ex);
                        }
                    }));
            }
        }

        #endregion

        public ExhibitorsTabPageViewModel (ViewModelCommonServices services, SponsorExhibitorsMediator exhibitorMediator) :
            base (services)
		{
			this.Title = "Exhibitors";

            ExhibitorsMediator = exhibitorMediator;

            // Must run after the mediator is assigned, because loading reads it. The list starts
            // loading as soon as the view model is built.
            RefreshCompanyData();
        }
	}
}
