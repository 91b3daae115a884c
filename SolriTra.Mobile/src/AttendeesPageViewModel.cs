/*
 * Drives a paged attendee list grouped alphabetically. RefreshAttendeeData resets the page counter
 * and runs GetPeopleData through SpeakerLoader. LoadMoreAttendeesCommand reruns it on the loader's
 * current result, so each new page of 40 is merged into the same collection. nextPage is shared by
 * these paths and advances once per fetch, and load-more is enabled only while every fetched page
 * has come back full. The remaining commands navigate to the filter, detail or people pages, or
 * reset the filters and reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albevo.Mobile.Bindables;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Albevo.Mobile.Collections;
using GalaSoft.MvvmLight.Command;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class AttendeesPageViewModel : BasePageViewModel, INotifyBeforeBind
	{
		readonly AttendeeMediator AttendeeMediator;
		/// <summary>
		/// Page length requested from the mediator, and the divisor in the load-more check.
		/// </summary>
		const int pageSize = 40;
		/// <summary>
		/// Zero-based index of the next page to request. RefreshAttendeeData resets it, and
		/// GetPeopleData increments it after each successful fetch, even an empty one.
		/// </summary>
		int nextPage;

		NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> speakerLoader;
		RelayCommand loadMoreAttendeesCommand;
		AsyncRelayCommand filterButtonCommand;
		RelayCommand resetFiltersCommand;
		AsyncRelayCommand<AttendeeCellViewModel> itemTappedCommand;
		RelayCommand refreshListData;

		public AttendeesPageViewModel(ViewModelCommonServices services, AttendeeMediator attendeeMediator) : base(services)
		{
			AttendeeMediator = attendeeMediator;
			Title = "Attendee Directory";
			RefreshAttendeeData ();
		}

		public NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> SpeakerLoader {
			get { return speakerLoader; }
			set { Set(() => SpeakerLoader, ref speakerLoader, value); }
		}

		public RelayCommand LoadMoreAttendeesCommand {
			get {
				// Can execute only when no load is running and the total row count divided by 40
				// (integer division) equals the pages fetched. After one full page, 40/40 = 1 =
				// nextPage, so more may load; after a short page of 25, 25/40 = 0 ≠ 1, so it stays
				// disabled.
				return loadMoreAttendeesCommand ?? (loadMoreAttendeesCommand = new RelayCommand(() => SpeakerLoader.Start(GetPeopleData(SpeakerLoader.Result), true),
					() => SpeakerLoader.IsCompleted && SpeakerLoader.Result.Sum(g => g.Count) / pageSize == nextPage));
			}
		}

		public AsyncRelayCommand FilterButtonCommand
		{
			get
			{
				return filterButtonCommand ?? (filterButtonCommand = new AsyncRelayCommand(() => 
				{
					LogEvent ("People - Attendees", EventActions.Click, EventLabels.Filter);
					return NavigationService.NavigateTo("FilterPage", FilterTypes.Attendees);
				}));
			}
		}

		public RelayCommand ResetFiltersCommand
		{
			get 
			{
				return resetFiltersCommand ?? (resetFiltersCommand = new RelayCommand(async () => await ResetAllFilters())); 
			}
		}

		public AsyncRelayCommand<AttendeeCellViewModel> ItemTappedCommand
		{                                                          
			get
			{
				return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<AttendeeCellViewModel>(
						(attendeeVM) =>
						{
							// A null parameter completes without navigating or logging.
							if (attendeeVM != null)
							{
								LogEvent ("People - Attendees", EventActions.Click, EventLabels.ViewedAttendeesDetails + attendeeVM.Attendee.Name);
								return NavigationService.NavigateTo("AttendeeDetailPage", attendeeVM.Attendee);
							}
							return Task.FromResult(true);
						}));
			}
		}

		public void OnBeforeBind ()
		{
			// Reloads only when no load is running, so rebinding during a fetch does not restart
			// it.
			if (SpeakerLoader.IsCompleted)
				RefreshAttendeeData();
		}

		public void RefreshAttendeeData()
		{
			// Reset before either branch so the reload starts from page 0.
			nextPage = 0;
			try
			{
				// The first call, from the constructor, creates the loader; later calls restart
				// the existing one, so bindings keep the same object.
				if (SpeakerLoader == null)
					SpeakerLoader = new NotifyTaskCompletion<ObservableCollection<Grouping<string, AttendeeCellViewModel>>>(GetPeopleData());
				else
					SpeakerLoader.Start(  GetPeopleData());
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		Task<List<Attendee>> FetchAttendeesFromAPI()
		{
			return this.AttendeeMediator.FetchAttendeesFromAPI(false);
		}

		async Task<ObservableCollection<Grouping<string, AttendeeCellViewModel>>> GetPeopleData(ObservableCollection<Grouping<string, AttendeeCellViewModel>> groupedPeople = null)
		{
			try
			{
				// nextPage is read before the await and incremented after it, so the counter
				// advances even when the page comes back empty or null.
				var attendees = await AttendeeMediator.GetFilteredAttendees(nextPage, pageSize);
				nextPage++;

				if (attendees != null && attendees.Count  > 0)
				{
					Log.Debug("GetPeopleData - Count: {0}", attendees.Count);
					List<AttendeeCellViewModel> attendeeViewModels = new List<AttendeeCellViewModel>();
					foreach (Attendee attendee in attendees)
					{
						AttendeeCellViewModel vm = ViewModelBinder.GetViewModel<AttendeeCellViewModel>();
						vm.Init(attendee);
						attendeeViewModels.Add(vm);
					}

					// Sorting and grouping by the first character of Title happen within this page
					// only.
					var sorted = attendeeViewModels.OrderBy(sp => sp.Title).GroupBy(sp => sp.Title[0]);

					ObservableCollection<Grouping<string, AttendeeCellViewModel>> list = new ObservableCollection<Grouping<string, AttendeeCellViewModel>>(sorted.Select(x => new Grouping<string, AttendeeCellViewModel>(x.Key.ToString(), x)));
					if (groupedPeople == null)
						groupedPeople = list;
					else
					{
						foreach (var group in list)
						{
							// Only the current last group is compared, so a letter split across a
							// page boundary is joined. If the list ends with an M group and this
							// page starts with M, those rows go into the existing group; a key
							// that matches an earlier group is added as a separate group.
							if (groupedPeople[groupedPeople.Count - 1].Key == group.Key)
								groupedPeople[groupedPeople.Count - 1].AddRange(group);
							else
								groupedPeople.Add(group);
						}

					}
					// The subtitle shows the mediator's last-update time and is refreshed only
					// when a page has rows.
					var stats = await AttendeeMediator.GetStatistics<Attendee>();
					Subtitle = String.Format("Updated {0:M/d/y h:mm tt}", stats.LastUpdated);
					return groupedPeople;
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}

			// Reached on an empty page or on error; load-more keeps the list it was given.
			return groupedPeople ?? new ObservableCollection<Grouping<string, AttendeeCellViewModel>>();
		}

		async Task ResetAllFilters()
		{
			try
			{
				// The list reloads and the event is logged only when the mediator reports a reset;
				// failures go to HandleException and are not rethrown.
				bool reset = await AttendeeMediator.ResetAllFilters();
				if (reset)
				{
					RefreshAttendeeData ();
					LogEvent ("People - Attendees", EventActions.Click, EventLabels.ResetAllFilters);
				}

			}
			catch (Exception e)
			{
				HandleException(e);
			}
		}

		async Task RefreshData()
		{
			// Navigates first (the "PeoplePage" key opens this list), then reloads from page 0.
			await NavigationService.NavigateTo("PeoplePage");
			RefreshAttendeeData();
		}

		public RelayCommand RefreshListData
		{
			get { return refreshListData ?? (refreshListData = new RelayCommand (async () => await RefreshData())); }
		}
	}
}
