/*
 * Exhibitor search tab. A search fetches matching companies through the exhibitor mediator, wraps
 * each one in a cell view model, and publishes them grouped by first character through
 * ItemsSource, which the view watches as a running task. Setting SearchText shares the text with
 * the other tabs and, when the text is cleared, empties the results. Tapping an exhibitor logs the
 * click and opens that company's details.
 */
using SolriTra.Mobile.Framework;
using System.Collections.ObjectModel;
using Albevo.Mobile.Bindables;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public class ExhibitorsSearchTabPageViewModel : BaseSearchTabViewModel, IListViewGroupingViewModel<string, ExhibitorsCellViewModel>
	{
		readonly SponsorExhibitorsMediator ExhibitorsMediator;

		string _searchText;

		public ExhibitorsSearchTabPageViewModel (ViewModelCommonServices services, SponsorExhibitorsMediator exhibitorsMediator) : base (services)
		{
			ExhibitorsMediator = exhibitorsMediator;
		}

		#region Public Properties

		AsyncRelayCommand<ExhibitorsCellViewModel> itemTappedCommand;
		public AsyncRelayCommand<ExhibitorsCellViewModel> ItemTappedCommand
		{
			get
			{
				// A null tapped item is ignored, and the command always returns an already
				// finished task.
				return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<ExhibitorsCellViewModel>((viewModel) =>
				{
					if (viewModel != null)
					{
                        LogEvent("Exhibitors", EventActions.Click, EventLabels.ExhibitorClicked + viewModel.Title);
                        CompanySelected(viewModel);
					}

					return Task.FromResult(true);
				}));
			}
		}

        NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> itemsSource;
		public NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> ItemsSource
		{
			get { return itemsSource; }
			set { Set (() => ItemsSource, ref itemsSource, value); }
		}

        public override string SearchText {
            get { return _searchText; }
            set { 
                Set(() => SearchText, ref _searchText, value);
                // Clearing the text drops the results and hides the no-results label. Non-empty
                // text is only stored and shared; the search itself runs on PerformSearch.
                if (string.IsNullOrEmpty(value)) {
                    ItemsSource = null;
                    NoResults = false;
                }
                Messenger.Default.Send(new SearchTextMessage { Text = value });
            }
        }

        public void CompanySelected(ExhibitorsCellViewModel model)
        {
            // The navigation service goes back off the search page before navigating to the
            // details for the company id.
            NavigationService.GoBack();
            NavigationService.NavigateTo("CompanyDetails", model.CompanyId);
        }


		#endregion

		async Task<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> GetExhibitorData ()
		{
			try
			{
                // The flag is reset at the start so the label from an earlier empty search does
                // not show while this search runs.
                NoResults = false;
				List<Company> companies = await ExhibitorsMediator.SearchExhibitorsFromAPI(SearchText);
				// A null list is logged with no count and falls to the no-results path below.
				Log.Debug ("GetExhibitorData - Count: {0}", companies?.Count);

				if (companies != null && companies.Count > 0)
				{
					var exhibitors = new List<ExhibitorsCellViewModel>();

					foreach (var company in companies)
					{
						var exhibitor = ViewModelBinder.GetViewModel<ExhibitorsCellViewModel>(true);
						exhibitor.Init(company);

						exhibitors.Add(exhibitor);
					}

					// Cells are sorted by Title and grouped by first character, with digits
					// collapsed into '#' and letters upper-cased. For example, the titles "3D
					// Labs", "acme" and "Apex" give a '#' group and one 'A' group holding both A
					// titles.
					var query = from sp in exhibitors orderby sp.Title group sp by (char.IsNumber(sp.Title[0]) ? '#' : char.ToUpper(sp.Title[0])) into g select g;
					NoResults = !query.Any();

                    return new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>(query.Select(x => new Grouping<string, ExhibitorsCellViewModel>(x.Key.ToString(), x)));
				}
			}
			catch (Exception ex) 
			{
				HandleException (ex);
			}

            // Reached on a null or empty result and after a handled exception. Both cases show as
            // no results with an empty list.
            NoResults = true;
			return new ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>();
		}

		public override void PerformSearch ()
		{
			// The view binds to this wrapper, which tracks the running fetch. Each new search
			// replaces the wrapper rather than adding to it.
			ItemsSource = new NotifyTaskCompletion<ObservableCollection<Grouping<string, ExhibitorsCellViewModel>>> (GetExhibitorData ());
		}
	}
}
