/*
 * Builds the grouped list shown on a session's detail page and lets the user add or remove that
 * session from their agenda. SetTopic stores the topic and starts GetTableData, wrapped in
 * NotifyTaskCompletion so the view can bind to the collection once it finishes. GetTableData
 * starts the five asynchronous section builders together, waits for all of them, then assembles
 * the sections in a fixed order: title, description, presenters, location, resources, tracks,
 * feedback, then one section per non-track category. Each builder catches its own exceptions and
 * returns null, which leaves that section out. The agenda command picks add or remove from
 * Topic.AddedToSchedule and updates the toolbar icon from the response, and it sends a message to
 * show an indicator before the work and another to hide it afterwards.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Topic is null until SetTopic runs, and every section builder and the agenda command read it,
    /// so SetTopic must be called before the list loads or the agenda command is used.
    /// </summary>
    public class SessionDetailsPageViewModel : BasePageViewModel
    {
        #region Privates

        /// <summary>
        /// Supplies speakers, documents, tracks, categories and the configured track title; the
        /// builders below call it concurrently.
        /// </summary>
        private readonly ProgramMediator ProgramMediator;
        /// <summary>
        /// Performs the add and remove calls for the agenda command; each returns a
        /// PostRequestResponse whose Success picks the icon.
        /// </summary>
        private readonly ScheduleMediator ScheduleMediator;
		/// <summary>
		/// Supplies the evaluation that decides whether a Feedback section appears.
		/// </summary>
		private readonly EvaluationsMediator EvaluationsMediator;

        /// <summary>
        /// Replaced on each SetTopic call and shared by all section builders and the agenda toggle.
        /// </summary>
        private Topic Topic;

        /// <summary>
        /// Holds a ToolbarIcons value: Add while the session is off the agenda, CheckNoFill while
        /// it is on it.
        /// </summary>
        private string myCalendarIcon;

        /// <summary>
        /// Progress text set just before the schedule call; this class does not clear it
        /// afterwards.
        /// </summary>
        private string calendarAddRemoveProcessLabel;

        private bool toggleAddRemoveMyCalendar;

        /// <summary>
        /// The three command fields are created on first access by their properties and then
        /// reused, so bindings always receive the same instance.
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand oneNoteCommand;
        private GalaSoft.MvvmLight.Command.RelayCommand addOrRemoveFromMyCalendarCommand;
        private AsyncRelayCommand<BaseDynamicListViewCellViewModel> itemTappedCommand;

        #endregion

        #region Ctor

        public SessionDetailsPageViewModel(ViewModelCommonServices services, ProgramMediator programMediator, ScheduleMediator scheduleMediator, EvaluationsMediator evaluationsMediator)
        : base(services)
        {
            ProgramMediator = programMediator;
            ScheduleMediator = scheduleMediator;
			EvaluationsMediator = evaluationsMediator;

            // Add is only the starting icon; GetTableData sets it from Topic.AddedToSchedule once
            // a topic is loaded.
            MyCalendarIcon = ToolbarIcons.Add;

            LogView("SessionDetailsPage");
        }

        #endregion

        #region Properties

        public string MyCalendarIcon
        {
            get { return myCalendarIcon; }
            set { Set(() => MyCalendarIcon, ref myCalendarIcon, value); }
        }

        public string CalendarAddRemoveProcessLabel
        {
            get { return calendarAddRemoveProcessLabel; }
            set { Set(() => CalendarAddRemoveProcessLabel, ref calendarAddRemoveProcessLabel, value); }
        }

        public bool ToggleAddRemoveMyCalendar
        {
            get { return toggleAddRemoveMyCalendar; }
            set { Set(() => ToggleAddRemoveMyCalendar, ref toggleAddRemoveMyCalendar, value); }
        }

        /// <summary>
        /// Replaced with a new wrapper on every SetTopic call, so each call raises a property
        /// change and the view rebinds to the new load.
        /// </summary>
        private Albevo.Mobile.Bindables.NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> dataSource;

        public Albevo.Mobile.Bindables.NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> DataSource
        {
            get { return dataSource; }
            set { Set(() => DataSource, ref dataSource, value); }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OneNoteCommand
        {
            get
            {
                // Created on first access; each execution logs the click before asking the native
                // service to open OneNote.
                if (oneNoteCommand == null)
                    oneNoteCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                    {
                        LogEvent("Session", EventActions.Click, EventLabels.AddToOneNote);

                        DependencyService.Get<INativeServices>().OpenOneNote();
                    });

                return oneNoteCommand;
            }
        }

#pragma warning disable CS4014

        /// <summary>
        /// The async lambda is passed to a RelayCommand that takes a plain Action, so it runs as
        /// async void and the command returns before the schedule call completes;
        /// HandleButtonTapCommand catches its own exceptions, so none escape that lambda.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand AddOrRemoveFromMyCalendarCommand
        {
            get
            {
                if (addOrRemoveFromMyCalendarCommand == null)
                    addOrRemoveFromMyCalendarCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                        {
                            await HandleButtonTapCommand();
                        });

                return addOrRemoveFromMyCalendarCommand;
            }
        }

        /// <summary>
        /// The delegate does all its work synchronously and returns an already completed task.
        /// </summary>
        public AsyncRelayCommand<BaseDynamicListViewCellViewModel> ItemTappedCommand
        {
            get
            {
                if (itemTappedCommand == null)
                    itemTappedCommand = new AsyncRelayCommand<BaseDynamicListViewCellViewModel>(cellVm => 
                        {
                            // A contact cell with a URI opens that URI directly; any other cell
                            // runs its own ItemSelectedCommand with a null parameter.
                            if (cellVm is ContactCellViewModel contactCell && contactCell.CellUri != null)
                            {
                                // Absolute URIs containing a hyphen go through the native
                                // service's LaunchUriAsync, whose task is not awaited (the CS4014
                                // warning is suppressed above); all others go to Device.OpenUri.
                                if (contactCell.CellUri.AbsoluteUri.Contains("-"))
                                    DependencyService.Get<INativeServices>().LaunchUriAsync(contactCell.CellUri);
                                else
                                    Device.OpenUri(contactCell.CellUri);
                            }
                            else if (cellVm != null && cellVm.ItemSelectedCommand != null)
                                cellVm.ItemSelectedCommand.Execute(null);

                            return Task.FromResult(true);
                        });

                return itemTappedCommand;
            }
        }

#pragma warning restore CS4014

        #endregion

        #region Methods

        /// <summary>
        /// Each call rebuilds the whole list from scratch, including a fresh icon from the new
        /// topic's AddedToSchedule.
        /// </summary>
        public void SetTopic(Topic topic)
        {
            this.Topic = topic;
            SetDataSource();
        }

        private void SetDataSource()
        {
            try
            {
                // GetTableData starts running here; its own exceptions are caught inside it, so
                // this catch only sees failures from starting the call or building the wrapper.
                DataSource = new Albevo.Mobile.Bindables.NotifyTaskCompletion<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>>(GetTableData());
            }
            catch (Exception ex) { HandleException(ex, true); }
        }

        /// <summary>
        /// Chooses add or remove from Topic.AddedToSchedule. On an add that succeeds the icon
        /// becomes CheckNoFill; on a failed add it stays Add and the response message is shown in a
        /// dialog. The remove path mirrors this with the icons swapped.
        /// </summary>
        private async Task HandleButtonTapCommand()
        {
            try
            {
                // Shows the indicator before any awaited call so it stays visible during the whole
                // request.
                SendAgendaIndicatorToggleMessage(true);

                if (!Topic.AddedToSchedule) //Not on My Agenda
                {
                    CalendarAddRemoveProcessLabel = "Adding session to agenda...";
                    PostRequestResponse response = await ScheduleMediator.AddSessionToSchedule(Topic);

                    LogEvent("Schedule", EventActions.Click, EventLabels.AddToMyCalendar + Topic.Title);

                    MyCalendarIcon = response.Success ? ToolbarIcons.CheckNoFill : ToolbarIcons.Add;
                    if (!response.Success)
                        await DialogService.ShowMessage(response.Message, ExceptionMessages.CalendarDialogTitle);
                    
                }
                else
                {
                    CalendarAddRemoveProcessLabel = "Removing session from agenda...";
                    PostRequestResponse response = await ScheduleMediator.RemoveSessionFromSchedule(Topic);

                    LogEvent("Schedule", EventActions.Click, EventLabels.RemoveFromCalendar + Topic.Title);

                    MyCalendarIcon = response.Success ? ToolbarIcons.Add : ToolbarIcons.CheckNoFill;
                    if (!response.Success)
                        await DialogService.ShowMessage(response.Message, ExceptionMessages.CalendarDialogTitle);
                }
            }
            catch (Exception ex) { HandleException(ex, true); }

            // Sits outside the try so the indicator is hidden after a caught exception as well as
            // after normal completion.
            SendAgendaIndicatorToggleMessage(false);
        }

        private void SendAgendaIndicatorToggleMessage(bool value)
        {
            // Broadcast on the default messenger; any recipient registered for AgendaToggleMessage
            // receives it.
            Messenger.Default.Send(new AgendaToggleMessage { Show = value });
        }

        private async Task<ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> GetTableData()
        {
            try
            {
                ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> groupings = new ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();
                // Syncs the toolbar icon with the topic at the start of every load, before any
                // section is fetched.
                MyCalendarIcon = Topic.AddedToSchedule ? ToolbarIcons.CheckNoFill : ToolbarIcons.Add;

                // All five builders are started before any is awaited, so their mediator calls
                // overlap instead of running one after another.
                var speakersTask = AddSpeakersSection();
                var tracksTask = AddTracksSection();
                var evaluationTask = AddEvaluationSection();
                var docsTask = AddDocumentsSection();
                var categoryTask = AddCategorySection();

                // Each builder catches its own exceptions and returns null, so these tasks finish
                // normally and the Result reads below neither block nor throw.
                await Task.WhenAll(speakersTask, tracksTask, docsTask, evaluationTask, categoryTask);

                // The title section is built on every load, unlike the sections below that depend
                // on data being present.
                Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> titleGrouping = AddTitleSection();
                if (titleGrouping != null)
                    groupings.Add(titleGrouping);

                Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> descriptionGrouping = AddDescriptionSection();
                if (descriptionGrouping != null)
                    groupings.Add(descriptionGrouping);

                // Null means the topic has no speakers or their lookup failed; either way the
                // Presenters section is left out.
                if (speakersTask.Result != null) //see if no speakers and speakers section exists...
                    groupings.Add(speakersTask.Result);

                // The location section is built even when the room is blank, in which case it
                // shows TBD.
                Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> locationGrouping = AddLocationSection();
                if (locationGrouping != null)
                    groupings.Add(locationGrouping);

                if (docsTask.Result != null)
                    groupings.Add(docsTask.Result);

                if (tracksTask.Result != null)
                    groupings.Add(tracksTask.Result);

                if (evaluationTask.Result != null)
                    groupings.Add(evaluationTask.Result);

                // Category sections are appended last, in the order the dictionary enumerates
                // them.
                if (categoryTask.Result != null)
                    foreach (var categoryGrouping in categoryTask.Result)
                        groupings.Add(categoryGrouping);

                return groupings;
            }
            catch (Exception ex) { HandleException(ex, true); }

            // Reached only after a caught exception; an empty collection keeps the bound list from
            // receiving null.
            return new ObservableCollection<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();
        }

        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddTitleSection()
        {
            try
            {
                // The title header has empty text; true is passed to every header built in this
                // class.
                SessionDetailsListHeaderViewModel titleHvm = new SessionDetailsListHeaderViewModel(string.Empty, true);
                List<SessionDetailsTitleCellViewModel> titleCellList = new List<SessionDetailsTitleCellViewModel>();
                SessionDetailsTitleCellViewModel titleCellVm = ViewModelBinder.GetViewModel<SessionDetailsTitleCellViewModel>();
                titleCellVm.Init(Topic, false);
                titleCellList.Add(titleCellVm);

                return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(titleHvm, titleCellList);
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddDescriptionSection()
        {
            try
            {
                // Whitespace-only or missing descriptions produce no section.
                if (!string.IsNullOrWhiteSpace(Topic.Description))
                {
                    SessionDetailsListHeaderViewModel descriptionHvm = new SessionDetailsListHeaderViewModel("Description", true);
                    List<ExpandDescriptionCellViewModel> descriptionCellListVm = new List<ExpandDescriptionCellViewModel>();
                    ExpandDescriptionCellViewModel descriptionCellVm = ViewModelBinder.GetViewModel<ExpandDescriptionCellViewModel>();
                    descriptionCellVm.Init(Topic.Description, "SessionDetailsPage");
                    descriptionCellListVm.Add(descriptionCellVm);

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(descriptionHvm, descriptionCellListVm);
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddSpeakersSection()
        {
            try
            {
                // The header is created before the fetch and discarded when no speakers come back.
                SessionDetailsListHeaderViewModel speakerHvm = new SessionDetailsListHeaderViewModel("Presenters", true);
                List<Speaker> speakers = await ProgramMediator.GetSpeakersForTopic(Topic);
                // A null or empty speaker list returns null, dropping the section.
                if (speakers != null && speakers.Count > 0)
                {
                    List<SpeakerCellViewModel> speakerCellListVm = new List<SpeakerCellViewModel>();
                    foreach (var speaker in speakers)
                    {
                        SpeakerCellViewModel speakerCellVm = ViewModelBinder.GetViewModel<SpeakerCellViewModel>();
                        speakerCellVm.Init(speaker);
                        speakerCellListVm.Add(speakerCellVm);
                    }

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(speakerHvm, speakerCellListVm);
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel> AddLocationSection()
        {
            try
            {
                SessionDetailsListHeaderViewModel locationHvm = new SessionDetailsListHeaderViewModel("Location", true);
                string floorUri = string.Empty;
                // floorUri stays empty unless Info has an entry named exactly floorplan
                // (case-sensitive) with a non-blank value; only the first such entry is used.
                if (Topic.Info != null && Topic.Info.Count > 0)
                {
                    var floorInfo = Topic.Info.FirstOrDefault(i => i.Name == "floorplan");
                    if (floorInfo != null)
                        floorUri = !string.IsNullOrWhiteSpace(floorInfo.Value) ? floorInfo.Value : string.Empty;
                }

                List<ContactCellViewModel> locationCellListVm = new List<ContactCellViewModel>();
                ContactCellViewModel locationCellVm = ViewModelBinder.GetViewModel<ContactCellViewModel>();
                // A room of 101 shows as Room: 101, while a blank or whitespace room shows TBD;
                // the floor URI is passed along with it, even when empty.
                locationCellVm.Init(string.IsNullOrWhiteSpace(Topic.Room) ? "TBD" : "Room: " + Topic.Room, floorUri, "location", ContactCellType.FloorUrl);
                locationCellListVm.Add(locationCellVm);

                return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(locationHvm, locationCellListVm);
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddDocumentsSection()
        {
            try
            {
                // Documents are looked up by the topic's Id rather than by the topic object.
                List<Document> documents = await ProgramMediator.GetDocumentsByObjectId(Topic.Id);
                if (documents != null && documents.Count > 0)
                {
                    SessionDetailsListHeaderViewModel resourceHvm = new SessionDetailsListHeaderViewModel("Resources", true);
                    List<DocumentCellViewModel> resourceCellListVm = new List<DocumentCellViewModel>();
                    foreach (Document doc in documents)
                    {
                        DocumentCellViewModel resourceCellVm = ViewModelBinder.GetViewModel<DocumentCellViewModel>();
                        resourceCellVm.Init(doc);
                        resourceCellListVm.Add(resourceCellVm);
                    }

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(resourceHvm, resourceCellListVm);
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddTracksSection()
        {
            try
            {
                // The same converted title is used in AddCategorySection to drop track categories,
                // which keeps tracks from appearing in two sections.
                string trackTitle = ProgramMediator.ConvertTitleToConfigurationCategoryTitle("Track");
                SessionDetailsListHeaderViewModel trackHvm = new SessionDetailsListHeaderViewModel(trackTitle, true);
                List<Category> tracks = await ProgramMediator.GetTracksForTopic(Topic);
                if (tracks != null && tracks.Count > 0)
                {
                    List<TrackIconCellViewModel> trackCellListVm = new List<TrackIconCellViewModel>();
                    foreach (Category track in tracks)
                    {
                        TrackIconCellViewModel trackCellVm = ViewModelBinder.GetViewModel<TrackIconCellViewModel>();
                        // A blank HexColorCode gives a transparent colour; any other value goes
                        // through Color.FromHex.
                        trackCellVm.Init(track.Name, string.IsNullOrWhiteSpace(track.HexColorCode) ? Color.Transparent : Color.FromHex(track.HexColorCode));
                        trackCellListVm.Add(trackCellVm);
                    }

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(trackHvm, trackCellListVm);
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private async Task<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>> AddEvaluationSection()
        {
            try
            {
                Evaluation evaluation = await EvaluationsMediator.GetEvaluationForTopic(Topic);
                if (evaluation != null)
                {
                    SessionDetailsListHeaderViewModel feedbackHvm = new SessionDetailsListHeaderViewModel("Feedback", true);
                    List<SessionDetailsEvaluationCellViewModel> evaluationCellListVm = new List<SessionDetailsEvaluationCellViewModel>();
                    SessionDetailsEvaluationCellViewModel evaluationCellVm = ViewModelBinder.GetViewModel<SessionDetailsEvaluationCellViewModel>();
                    evaluationCellVm.Init(evaluation, Topic.Id);
                    evaluationCellListVm.Add(evaluationCellVm);

                    return new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(feedbackHvm, evaluationCellListVm);
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        private async Task<List<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>> AddCategorySection()
        {
            try
            {
                // Keys are the parent categories used as section headers; each value holds the
                // child categories listed under that header.
                Dictionary<Category, List<Category>> categories = await ProgramMediator.GetCategoriesForTopic(Topic.CategoryIds);
                string trackTitle = ProgramMediator.ConvertTitleToConfigurationCategoryTitle("Track");
                if (categories != null && categories.Count > 0)
                {
                    var categorySections = new List<Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>>();
                    foreach (var c in categories)
                    {
                        // Any category whose name contains the track title, ignoring case under
                        // the current culture, is skipped. With a track title of Track, a category
                        // named Session tracks is skipped because it already appears in the tracks
                        // section.
                        if (c.Key.Name.Contains(trackTitle, StringComparison.CurrentCultureIgnoreCase))
                            continue;

                        List<BaseDynamicListViewCellViewModel> categoryCellListVm = new List<BaseDynamicListViewCellViewModel>();
                        SessionDetailsListHeaderViewModel categoryHvm = new SessionDetailsListHeaderViewModel(c.Key.Name, true);
                        List<TextCellViewModel> valueCells = new List<TextCellViewModel>();
                        foreach (Category value in c.Value)
                        {
                            TextCellViewModel valueCellVm = ViewModelBinder.GetViewModel<TextCellViewModel>();
                            valueCellVm.Init(value.Name);
                            valueCells.Add(valueCellVm);
                        }

                        // Only the first three values are shown directly. With five values, three
                        // text cells are added and then a more cell that holds all five.
                        categoryCellListVm.AddRange(valueCells.Take(3).ToList());

                        // c.Value.Count equals valueCells.Count, since one cell is built per
                        // value.
                        if (c.Value.Count > 3)
                        {
                            AttributeMoreCellViewModel moreCell = ViewModelBinder.GetViewModel<AttributeMoreCellViewModel>();
                            moreCell.Init(c.Key.Name, valueCells);
                            categoryCellListVm.Add(moreCell);
                        }

                        // Each category that is not a track becomes a section.
                        categorySections.Add(new Grouping<SessionDetailsListHeaderViewModel, BaseDynamicListViewCellViewModel>(categoryHvm, categoryCellListVm));
                    }
                    // May be an empty list when every category is a track; null is returned only
                    // for a null or empty dictionary or after a caught exception.
                    return categorySections;
                }
            }
            catch (Exception ex) { HandleException(ex); }

            return null;
        }

        #endregion
    }
}
