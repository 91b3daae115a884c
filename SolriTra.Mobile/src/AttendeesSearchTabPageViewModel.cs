/*
 * Runs an attendee search tab: PerformSearch starts an API search for SearchText and exposes it as
 * an observable task whose result groups cell view models by the first letter of their title.
 * Tapping a result leaves the search page and opens that attendee's detail page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public class AttendeesSearchTabPageViewModel : BaseSearchTabViewModel, IListViewGroupingViewModel<string, AttendeeCellViewModel>
	{
		readonly AttendeeMediator AttendeeMediator;
		AsyncRelayCommand<AttendeeCellViewModel> itemTappedCommand;
		NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> _itemsSource;

		public AttendeesSearchTabPageViewModel(ViewModelCommonServices services,
			AttendeeMediator attendeeMediator)
			: base(services)
		{
			AttendeeMediator = attendeeMediator;
		}

		public AsyncRelayCommand<AttendeeCellViewModel> ItemTappedCommand
		{
			get
			{
				// Built once on first read; it returns a completed task because the work runs in
				// the async void PersonSelected, so the command ends before navigation does.
				return itemTappedCommand ??
					   (itemTappedCommand = new AsyncRelayCommand<AttendeeCellViewModel>((attendeeVM) =>
					   {
						   if (attendeeVM != null)
						   {
							   LogEvent("People - Attendees", EventActions.Click, EventLabels.ViewedAttendeesDetails + attendeeVM.Attendee.Name);
							   PersonSelected (attendeeVM);
						   }

						   return Task.FromResult(true);
					   }));
			}
		}

		public NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> ItemsSource {
			get { return _itemsSource; }
			set
			{ 
				Set(() => ItemsSource, ref _itemsSource, value);
			}
		}

		string searchText;
		public override string SearchText {
			get { return searchText; }
			set
			{ 
				Set(() => SearchText, ref searchText, value);
				// Empty text drops old results and hides the no-results state; the message below
				// is still sent for every value.
				if (string.IsNullOrEmpty(value))
				{
					ItemsSource = null;
					NoResults = false;
				}
				Messenger.Default.Send<SearchTextMessage>(new SearchTextMessage () { Text = value });
			}
		}

		async void PersonSelected (AttendeeCellViewModel model)
		{
			// Exceptions of an async void method cannot reach a caller, so they are handled here.
			// The search page is popped first, then the attendee is fetched by key; a null result
			// skips navigation.
			try {
				NavigationService.GoBack();

				var attendee = await AttendeeMediator.GetAttendeeByKey (model.Attendee.Key);

				if (attendee != null)
					await NavigationService.NavigateTo ("AttendeeDetailPage", attendee);

			} catch (Exception ex) {
				HandleException (ex, true);
			}

		}

		async Task<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> GetAttendeeData()
		{
			NoResults = false;
			try
			{
				var attendees = await AttendeeMediator.SearchAttendeesFromAPI (SearchText);
				Log.Debug ("GetAttendeeData - Count: {0}", attendees?.Count);
				if (attendees != null && attendees.Count > 0)
				{
					var attendeeVMs = new List<AttendeeSearchCellViewModel> ();
					foreach (var attendee in attendees)
					{
						var attendeeVM = ViewModelBinder.GetViewModel<AttendeeSearchCellViewModel> (useCleanupWrapper: true);

						attendeeVM.Init (attendee);
						attendeeVMs.Add (attendeeVM);
					}

					// Sorted by title, then grouped by its first character: Bob, Ann, Alex gives A
					// (Alex, Ann) and B (Bob). Char grouping is case-sensitive, so 'alex' and
					// 'Ann' land in separate groups.
					var grouped = attendeeVMs.OrderBy (sp => sp.Title).GroupBy (sp => sp.Title [0]).Select (
						x => new Grouping<string, AttendeeCellViewModel> (x.Key.ToString (), x));

					NoResults = !grouped.Any ();

					return new ObservableCollection<Grouping<string, AttendeeCellViewModel>> (grouped);
				}
			}
			catch (Exception ex)
			{
				HandleException (ex);
			}

			// Reached when the search returns null or no items, or throws; the view then gets an
			// empty collection.
			NoResults = true;

			return new ObservableCollection<Grouping<string, AttendeeCellViewModel>>();
		}

		public override void PerformSearch ()
		{
			ItemsSource = new NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>>(GetAttendeeData (), null);
		}

	}
}
