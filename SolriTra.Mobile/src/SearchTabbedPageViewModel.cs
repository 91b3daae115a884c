/*
 * Backs the tabbed search page: constructing it logs a search-started event, and its done command
 * navigates back, closing the search.
 */
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
	public class SearchTabbedPageViewModel : BasePageViewModel
	{
		RelayCommand doneCommand;

		public SearchTabbedPageViewModel (ViewModelCommonServices services) : base (services)
		{
			LogEvent("My Conference Home", EventActions.Click, EventLabels.StartedSearch);
		}

		public RelayCommand DoneCommand
		{
			get
			{
				return doneCommand ??
					   (doneCommand =
						   new RelayCommand(() => NavigationService.GoBack()));
			}
		}
	}
}
