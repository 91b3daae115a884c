using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public class AppHub
	{
		private const int BackgroundAppLoopInterval = 2;
		// pre-pupulated Debug settings - how many minutes
		// after which data should be refreshed

		private const int DataRefreshThreshold = 1;
		private readonly ISettings Settings;
		private readonly ILogUtility Log;
		private readonly ProgramMediator ProgramMediator;
		private readonly ApiDataLoader ApiDataLoader;
		private readonly ConfigurationMediator ConfigurationMediator;
		private readonly ScheduleMediator ScheduleMediator;
		private readonly EvaluationsMediator EvaluationsMediator;
		private readonly AttendeeMediator AttendeeMediator;
		private readonly SponsorExhibitorsMediator ExhibitorsMediator;
		private readonly MessagingMediator MessagingMediator;

		Stopwatch watch = new Stopwatch();

		public AppHub (
			ISettings settings,
			ILogUtility log,
			ProgramMediator programMediator,
			ApiDataLoader apiDataLoader,
			ConfigurationMediator configMediator,
			ScheduleMediator scheduleMediator,
			SponsorExhibitorsMediator exhibitorsMediator,
			EvaluationsMediator evaluationMediator,
			AttendeeMediator attendeeMediator,
			MessagingMediator messagingMediator)
		{
			Settings = settings;
			Log = log;
			ProgramMediator = programMediator;
			ApiDataLoader = apiDataLoader;
			ConfigurationMediator = configMediator;
			ScheduleMediator = scheduleMediator;
			EvaluationsMediator = evaluationMediator;
			AttendeeMediator = attendeeMediator;
			ExhibitorsMediator = exhibitorsMediator;
			MessagingMediator = messagingMediator;
		}


		public void Init ()
		{
			Messenger.Default.Register<SynchronizedMessage> (this, MessageTokens.UserAuthenticated, OnAuthenticated);
		}


		private async void OnAuthenticated (SynchronizedMessage authMsg)
		{

			if (authMsg.UpdateType == SynchronizedMessage.SynchronizationType.Online) {
				// start load tasks
				watch.Start ();

				// Load program  - dependency of schedule load
				// and (eventually) poster sessions

				// execute tasks that will put actions into the queue as needed
				var requiredTask = new List <Task> ();

				// Required - needed to be able to do much of anything
				requiredTask.Add (ProgramMediator.GetInitialProgramData ());

				// Enque Schedule load
				Task scheduleTask = ScheduleMediator.GetAndSaveRegistrantSchedule (true);
				requiredTask.Add (scheduleTask);

				// The signed-in user's inbox, for the home screen and the messages
				requiredTask.Add (MessagingMediator.FetchMessagesAndAnnouncementsFromAPI ());

				try {
					await Task.WhenAll (requiredTask);
				} catch (TaskCanceledException tce) {
					Log.Error (tce, "AppHub--OnAuthenticated operations cancelled.");
				}

				// The rest of the program (sessions, agenda, speakers, documents, pages...) loads
				// in the background, and so does the schedule again: a background load is what
				// releases the screens waiting for it (EnsureDataLoaded).
				ProgramMediator.LoadRemainingProgramData ();
				ScheduleMediator.LoadScheduleData ();
				AttendeeMediator.LoadAttendeeData ();
				ExhibitorsMediator.LoadCompanyData ();
				EvaluationsMediator.LoadEvaluationData ();

				// flusth Refit RequestCache - it's in memory and makes build REST client would safe as providers get loaded
				RestApiManager.FlushCache ();

				// Done with preload of critical data - mark as complete
				// and log response time

				// Case #4052: Contributor changes: Immediately before the attendee gets to the Home Screen, we'd like to call which will determine which emails need re-sent (for changing from Contributor to not) and send those appropriately.
				await AttendeeMediator.UpdateEmails ();
				// The settings' directory opt-in switch shows the server's value.
				await AttendeeMediator.SetOptInStatus ();
				BeginBackgroundAppLoop (TimeSpan.FromMinutes (BackgroundAppLoopInterval));

#if DEBUG
				string alertView = $"All Required task completed.  Ellapsed time: {watch.ElapsedMilliseconds} ms";
				AlertHelper.ShowAlert (alertView);
#endif

			} else {
				// Complete - mimic behavior
				Log.Info ("Offline mode - not downloading EVBERIO Providers");
			}


			Settings.DataLoaded = true;
			await Settings.SaveSettingsAsync ();

		}

		async Task WaitForLoadTasks ()
		{
			try {

				// Once initial load is complete, 
				// wait for additional async tasks
				// I.E. other load operations.

				await ApiDataLoader.WaitOnCurrentQueue ();
				watch.Stop ();

				Settings.DataLoadTimeStamp = DateTime.Now;
				Settings.DataLoaded = true;
				await Settings.SaveSettingsAsync ();

				Log.Info ($"All background data load tasks complete.  Ellapsed time: {watch.ElapsedMilliseconds} ms");
				

			} catch (Exception ex) {
				Log.Error (ex, "Exception occurred during AppHub WaitForLoadTasks");
			}
		}

		void BeginBackgroundAppLoop (TimeSpan interval)
		{
			Device.StartTimer (interval, () => {
#pragma warning disable 4014
				Task.Factory.StartNew(async () => {
					ScheduleMediator.LoadScheduleData ();

					// Updates message list, invalidates messages - which
					// causes the list to bind, which updates indicators
					// and the modal pop if in foreground
					// Any notifications that come in at this time
					// will show in the status bar and the next time the
					// user does a sync
					await MessagingMediator.FetchMessagesAndAnnouncementsFromAPI ();
					Log.Info ("BeginFetchMessagesForTimeSpan - FetchMessagesAndAnnouncementsFromAPI");

					int purges = await ApiDataLoader.CheckAndClearBackgroundQueue ();
					Log.Info ("CheckAndClearBackgroundQueue : {0} operations completed and purged", purges);
				});
#pragma warning restore 4014
				return true; // returning false will cancel the repeating timer.
			});
		}



	}
}
