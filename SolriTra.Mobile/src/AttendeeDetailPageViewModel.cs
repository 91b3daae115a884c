/*
 * Turns one Attendee into bindable detail-page state. SetPerson copies the attendee's fields into
 * notifying properties, putting "Not Available" in place of blank text, and starts GetDetails in
 * the background through DataSource. GetDetails builds grouped list rows: a BIO group first, then
 * one group per category filter the mediator returns for the attendee. Both commands read Person,
 * Name or the stored full bio, so they expect SetPerson to have run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using Albevo.Mobile.Collections;
using GalaSoft.MvvmLight.Command;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class AttendeeDetailPageViewModel : BasePageViewModel
	{
		readonly AttendeeMediator AttendeeMediator;
		string name;
		string company;
		string image;
		string bio;
		/// <summary>
		/// Text sent to the expanded-description modal. It is set only in SetPerson, from Bio after
		/// the blank check, so a blank bio arrives there as "Not Available".
		/// </summary>
		string fullBio;
		/// <summary>
		/// Wraps the GetDetails task so bindings can follow its progress and result; each SetPerson
		/// call assigns a new wrapper.
		/// </summary>
		NotifyTaskCompletion<ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>> dataSource;
		RelayCommand composeMessageCommand;
		RelayCommand<object> expandDescriptionCommand;
		bool _remoteImage;
		bool tableVisible;
		string _defaulResource;
		bool toggleButtonVisible;

		public AttendeeDetailPageViewModel(ViewModelCommonServices services, AttendeeMediator attendeeMediator) : base (services)
		{
			// Set once here; nothing else in this class changes it.
			DefaultResource = "silhouette.png";
			AttendeeMediator = attendeeMediator;
		}

		public Attendee Person { get; set; }

		#region Properties

		public string Name {
			get { return name; }
			set { Set(() => Name, ref name, value); }
		}

		public string Company {
			get { return company; }
			set { Set(() => Company, ref company, value); }
		}

		public string Image {
			get { return image; }
			set { Set(() => Image, ref image, value); }
		}

		public string Bio {
			get { return bio; }
			set { Set(() => Bio, ref bio, value); }
		}

		public NotifyTaskCompletion<ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>> DataSource {
			get { return dataSource; }
			set { Set(() => DataSource, ref dataSource, value); }
		}

		public RelayCommand ComposeMessageCommand {
			get {
				// Created on first access and then cached, so every read returns the same command;
				// it reads Person.Name and Person.Key, so SetPerson must have run first.
				return composeMessageCommand ?? (composeMessageCommand = new RelayCommand(() => { 
					LogEvent ("People - Attendee", EventActions.Click, EventLabels.AnAttendeeMessageStarted + Person.Name);
					NavigationService.NavigateTo ("MessageComposePage", new MessageData(null, SendToRegistrant.Create(Name, Person.Key))); }));
			}
		}

		public RelayCommand<object> ExpandDescriptionCommand {
			get { 
				// The command parameter is ignored; the modal receives fullBio, not the current
				// Bio property.
				return expandDescriptionCommand ?? (expandDescriptionCommand = new RelayCommand<object>((obj) => { 
					LogEvent ("Session", EventActions.Click, EventLabels.ExpandSessionDescription);
					NavigationService.NavigateTo ("ExpandedDescriptionModalPage", fullBio); }));
			}
		}

		public bool RemoteImage {
			get { return _remoteImage; }
			set { Set (() => RemoteImage, ref _remoteImage, value); }
		}

		public bool TableVisible {
			get { return tableVisible; }
			set { Set (() => TableVisible, ref tableVisible, value); }
		}

		public string DefaultResource {
			get { return _defaulResource; }
			set { Set(() => DefaultResource, ref _defaulResource, value); }
		}

		public bool ToggleButtonVisible {
			get { return toggleButtonVisible; }
			set { Set (() => ToggleButtonVisible, ref toggleButtonVisible, value); }
		}
		#endregion

		public void SetPerson(Attendee person) {
			try {
				Person = person;
				// A null person throws here after Person has already been set to null; the catch
				// below handles the exception and rethrows it.
				Name = person.Name;
				// Blank or whitespace-only values become "Not Available"; for example, a JobTitle
				// of "  " shows as the title "Not Available".
				Title = string.IsNullOrWhiteSpace (Person.JobTitle) ? "Not Available" : Person.JobTitle;
				Company = string.IsNullOrWhiteSpace (Person.CompanyName) ? "Not Available" : Person.CompanyName;
				Bio = string.IsNullOrWhiteSpace (Person.Bio) ? "Not Available" : Person.Bio;
				fullBio = Bio;
				// Only the local photo path is used, and RemoteImage is cleared to match.
				Image = Person.PhotoLocalPath;
				RemoteImage = false;
				// GetDetails starts at once and reads Person and Bio, so both must be set before
				// this line.
				DataSource = new NotifyTaskCompletion<ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>> (GetDetails());
				LogEvent ("People - Attendees", EventActions.Click, EventLabels.ViewedAttendeesDetails + Name);
			}
			catch (Exception ex) {
				// Passed to the base handler, then rethrown so the caller still sees the failure.
				HandleException (ex);
				throw;
			}
		}

		/// <summary>
		/// On success, the BIO group comes first, followed by category groups in the order the
		/// dictionary enumerates them.
		/// </summary>
		async Task<ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>> GetDetails() {

			try
			{
				ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>> returnValue = new ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>();
				var personCategories = await AttendeeMediator.GetCategoriesForAttendee(Person);

				Log.Debug("GetDetails - Count: {0}", personCategories.Count);

				List<BaseDynamicListViewCellViewModel> bio = new List<BaseDynamicListViewCellViewModel>();
				TextCellViewModel bioCell = ViewModelBinder.GetViewModel<TextCellViewModel>();
				bioCell.Init(Bio);
				bio.Add(bioCell);
				returnValue.Add(new Grouping<string, BaseDynamicListViewCellViewModel>("BIO", bio));

				// Each key is a filter whose FilterTitle, upper-cased, becomes a section header,
				// and each category in its value becomes one text row; a key titled "Interests"
				// with two categories yields an INTERESTS section with two rows.
				if (personCategories != null && personCategories.Count > 0) {
					foreach (KeyValuePair<Category, List<Category>> filter in personCategories) {
						List<BaseDynamicListViewCellViewModel> filters = new List<BaseDynamicListViewCellViewModel>();
						foreach (Category category in filter.Value) {
							var vm = ViewModelBinder.GetViewModel<TextCellViewModel>();
							vm.Init(category.Name);
							filters.Add(vm);
						}

						returnValue.Add(new Grouping<string, BaseDynamicListViewCellViewModel>(filter.Key.FilterTitle.ToUpper(), filters));
					}
				}
				// Returns a copy of the built collection rather than returnValue itself.
				return new ObservableCollection<Grouping<string, BaseDynamicListViewCellViewModel>>(returnValue);
			}
			catch (Exception e)
			{
				// Rethrowing after handling makes the task awaited through DataSource complete as
				// faulted.
				HandleException(e);
 				throw;
			}
		}
	}
}
