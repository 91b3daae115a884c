/*
 * Builds the row for one session Topic. Assigning a non-null Topic runs Init. Init subscribes to
 * schedule-change messages, fills title, time and location, and sets the plus or check button from
 * the registrant's saved schedule. It then starts four background loads that fill the subtitle and
 * the icon flags. Each async step reports failures to HandleException instead of throwing, so a
 * failed load leaves its properties as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Albevo.Mobile;
using Albevo.Mobile.Bindables;

namespace SolriTra.Mobile
{
	public partial class SessionCellViewModel : ScheduleItemViewModel, IDataWrapper
	{
		
		/// <summary>
		/// Image names for ButtonIconSource: plus when the topic is not in the registrant's
		/// schedule, check when it is.
		/// </summary>
		const string PlusButton = "plus.png";
		const string CheckButton = "check.png";

		readonly ScheduleMediator ScheduleMediator;
		readonly ProgramMediator ProgramMediator;

		Topic topic;

		/// <summary>
		/// One wrapper per background load started at the end of Init.
		/// </summary>
		NotifyTaskCompletion speakers;
		NotifyTaskCompletion tracks;
		NotifyTaskCompletion documents;
		NotifyTaskCompletion itemInfo;

		AsyncRelayCommand buttonTapCommand;

		public SessionCellViewModel (ViewModelCommonServices services,
		                            ScheduleMediator scheduleMediator,
		                            ProgramMediator programMediator)
			: base (services)
		{
			ScheduleMediator = scheduleMediator;
			ProgramMediator = programMediator;
		    // Every session row shows an icon; the base class leaves HasIcon false.
		    HasIcon = true;
		}

        public string Full { get; set; }

		public Topic Topic {
			get { return topic; }
			// Init runs on each non-null assignment. Assigning null stores it and runs nothing.
			set {
				Set (() => Topic, ref topic, value);
				if (value != null) {
					Init ();
				}
			}
		}

		/// <summary>
		/// The wrapped item for IDataWrapper is the Topic itself.
		/// </summary>
		public object Data {
			get { return Topic; }
		}

		public NotifyTaskCompletion Speakers {
			get { return speakers; }
			set { Set (() => Speakers, ref speakers, value); }
		}

		public NotifyTaskCompletion Tracks {
			get { return tracks; }
			set { Set (() => Tracks, ref tracks, value); }
		}

		public NotifyTaskCompletion Documents {
			get { return documents; }
			set { Set (() => Documents, ref documents, value); }
		}

		public NotifyTaskCompletion ItemInfo {
			get { return itemInfo; }
			set { Set (() => ItemInfo, ref itemInfo, value); }
		}

		/// <summary>
		/// Runs for every ScheduleChangeMessage once Init has registered this cell. It reacts only
		/// when the message's topic Id equals this cell's Id, and it then reads this cell's own
		/// Topic.AddedToSchedule, not the flag on the message's topic.
		/// </summary>
		public void OnScheduleChanged (ScheduleChangeMessage scheduleChangeMsg)
		{
			if (Topic != null && scheduleChangeMsg.Topic.Id == Topic.Id) {

				if (Topic.AddedToSchedule) {
					ButtonIconSource = CheckButton;
				} else {
					ButtonIconSource = PlusButton;
				}
			}
		}

		/// <summary>
		/// async void, so callers cannot await it. The catch keeps any failure away from the caller
		/// and passes it to HandleException.
		/// </summary>
		async void Init ()
		{
		    try
		    {

		        Messenger.Default.Register<ScheduleChangeMessage>(this, OnScheduleChanged);

		        Title = Topic.Title;
		        // Two spaces before tt, e.g. a 9:05 to 10:00 morning session gives "9:05  AM -
		        // 10:00  AM".
		        Time = Topic.Start.ToString("h:mm  tt") + " - " + Topic.Finish.ToString("h:mm  tt");
		        DateOfSession = Topic.Start;
		    
		        var registrantsSchedule = await ScheduleMediator.GetRegistrantSchedule();

		        // If the schedule or its Topics is null, the button source is left unset and
		        // AddedToSchedule keeps whatever the Topic already held.
		        if (registrantsSchedule != null && registrantsSchedule.Topics != null)
		        {
		            Topic.AddedToSchedule = registrantsSchedule.Topics.Any(s => s.Id == Topic.Id);
		            
		            if (Topic.AddedToSchedule)
		            {
		                ButtonIconSource = CheckButton;
		            }
		            else
		            {
		                ButtonIconSource = PlusButton;
		            }
		        }
		    
		        Location = string.IsNullOrWhiteSpace(Topic.Room) ? "TBD" : Topic.Room;
		        HasLocation = true;
		     
                Full = string.Empty;
                
		        // Red only while now is strictly after Start and before Finish. For a 9:00 to
		        // 10:00 session, 9:30 turns red and 10:30 leaves TimeColor unchanged.
		        if (DateTime.Now.CompareTo(Topic.Start) > 0)
		        {
		            if (DateTime.Now.CompareTo(Topic.Finish) < 0)
		            {
		                TimeColor = Color.Red;
		            }
		        }

		        // The four loads start in this order without being awaited here; the wrappers
		        // expose their progress to bindings.
		        Speakers = new NotifyTaskCompletion(LoadSpeakers());
		        Tracks = new NotifyTaskCompletion (LoadTrack ());
		        Documents = new NotifyTaskCompletion (LoadDocuments ());
		        ItemInfo = new NotifyTaskCompletion(LoadItemInfo());

		    }
		    catch (Exception e)
		    {
                HandleException(e);
		    }
		    
		}

		public void ChangeButton(string img)
		{
			ButtonIconSource = img;
		}
        
		/// <summary>
		/// Created on first read around HandleButtonTapCommand and reused after that; assigning a
		/// value replaces it through Set.
		/// </summary>
		public override AsyncRelayCommand ButtonTapCommand {
			get { return buttonTapCommand ?? (buttonTapCommand = new AsyncRelayCommand (HandleButtonTapCommand)); }
			set { Set (() => ButtonTapCommand, ref buttonTapCommand, value); }
		}

		async Task LoadSpeakers ()
		{
		    try
		    {

		        List<Speaker> speakerList = await EnqueueBackgroundTask (() => ProgramMediator.GetSpeakersForTopic (Topic), AsyncPriority.Background);

		        // Two speakers give "Ann Lee | Bo Chan". With no speakers SubTitle keeps its
		        // previous value.
		        if (speakerList != null && speakerList.Count > 0)
		        {
		            SubTitle = string.Join (" | ", speakerList.Select (s => s.FullName));
		        }

		    }
		    catch (Exception e)
		    {
                HandleException(e);
		    }
		}

		public async Task LoadTrack ()
		{
		    try
		    {

		        List<Category> tracks =
		            await
		                EnqueueBackgroundTask (() => ProgramMediator.GetTracksForTopic (Topic), AsyncPriority.Background);

		        // Uses the first track with a non-blank hex colour and copies that colour onto the
		        // Topic. If no track has one, the track icon is hidden.
		        Category track = tracks.FirstOrDefault (t => !string.IsNullOrWhiteSpace (t.HexColorCode));

		        if (track != null)
		        {
		            TrackIcon = true;
		            TrackColor = Color.FromHex (track.HexColorCode);
		            Topic.HexColorCode = track.HexColorCode;
		        }
		        else
		        {
		            TrackIcon = false;
		        }

		    }
		    catch (Exception e)
		    {
                HandleException(e);
		    }

		}

		async Task LoadDocuments ()
		{
		    try
		    {

		        List<TopicDocument> docs =
		            await
		                EnqueueBackgroundTask (() => ProgramMediator.GetDocumentsForTopic (Topic), AsyncPriority.Background);

		        // Any document at all turns on both icons; an empty list leaves them as they were.
		        if (docs.Count > 0)
		        {
		            RecomendedIcon = true;
                    PollIcon = true;
		        }

		    }
		    catch (Exception e)
		    {
                HandleException(e);
		    }

		}

		async Task LoadItemInfo ()
		{
		    try
		    {
		        // Awaits the item info only for completion and error reporting; the result is not
		        // stored.
		        await EnqueueBackgroundTask(() => ProgramMediator.GetItemInfoForTopic(Topic), AsyncPriority.Background);
		    }
		    catch (Exception e)
		    {
		        HandleException(e);
		    }

		}
	}
}
