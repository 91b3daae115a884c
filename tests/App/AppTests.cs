using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Albevo.Mobile.Core;
using Albevo.Mobile.Droid;
using Albevo.Mobile.Utility;
using Albevo.Mobile.Utility.Droid;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Mobile;
using SolriTra.Mobile.Framework;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;
using Authentication = SolriTra.Mobile.Authentication;
using Category = SolriTra.Mobile.Category;
using Document = SolriTra.Mobile.Document;

namespace SolriTra.Tests.App
{
    /// <summary>The mediators as the app wires them (004's Bootstrap, Framework.Bootstrap.Run, MainActivity's database) against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class AppTests
    {
        /// <summary>
        /// Registrant keys of the seed users alex, sam and dana, compared with the keys the app
        /// stores and sends.
        /// </summary>
        const string Alex = "a1000000-0000-4000-8000-000000000001", Sam = "a1000000-0000-4000-8000-000000000002", Dana = "a1000000-0000-4000-8000-000000000004";
        /// <summary>
        /// Static, so the container and database built by Start are shared by every test in the
        /// run; SignIn creates it on first use through LazyInitializer.
        /// </summary>
        static Task started;
        readonly ServerFixture server;

        public AppTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// A time whose kind is Unspecified is taken as UTC before the conversion. For example,
        /// 14:00 on a January day converted to America/New_York gives 09:00.
        /// </summary>
        class EventTime : IDateTimeHelper
        {
            public DateTime ConvertToTimeZone(DateTime original, string id) => TimeZoneInfo.ConvertTime(
                original.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(original, DateTimeKind.Utc) : original, TimeZoneInfo.FindSystemTimeZoneById(id));
        }

        /// <summary>
        /// Settings live only in memory and SaveSettingsAsync does nothing, so nothing carries over
        /// from one run to the next.
        /// </summary>
        class Settings : ISettings
        {
            public bool OptIn { get; set; }
            public bool PushNotificationsEnabled { get; set; }
            public bool DataLoaded { get; set; }
            public DateTime DataLoadTimeStamp { get; set; }
            public void RegisterDefaultSettings() { }
            public Task SaveSettingsAsync() => Task.CompletedTask;
        }

        /// <summary>
        /// The test's own services are registered before Framework.Bootstrap.Run, and the locator
        /// provider is set first so later lookups go to SimpleIoc.Default. The database file gets a
        /// new GUID name, so each run starts with an empty store.
        /// </summary>
        static Task Start()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            AnalyticsUtility.Init("UA-XXXXXXXX-X");
            SimpleIoc.Default.Register<ILogUtility>(() => new LogUtility());
            SimpleIoc.Default.Register<IReportUtility, AnalyticsUtility>();
            SimpleIoc.Default.Register<IDateTimeHelper, EventTime>();
            SimpleIoc.Default.Register<ISettings, Settings>();
            SolriTra.Mobile.Framework.Bootstrap.Run();
            return Get<DatabaseMediator>().InitAsync(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), new SQLitePlatformAndroid(), typeof(SolriTra.Mobile.Program));
        }

        static T Get<T>() => SimpleIoc.Default.GetInstance<T>();

        /// <summary>Signs in on the server's identity page and loads that user's configuration, as the welcome page does.</summary>
        async Task SignIn(string user)
        {
            await LazyInitializer.EnsureInitialized(ref started, Start);
            // The fixture signs in with the seed password "solar-" plus the user name. The forced
            // refresh then loads that user's configuration, which lets a test switch users partway
            // through, as the messaging test does.
            await Get<ConfigurationMediator>().SaveAuthentication(new Authentication { IsAuthenticated = true, AccessToken = server.SignIn(user, "solar-" + user) });
            await Get<ConfigurationMediator>().GetConfiguration(forceRefresh: true);
        }

        [Fact]
        public async Task ConfigurationLoadsForAGoodTokenAndARefusedOneIsUnauthorized()
        {
            await SignIn("alex");
            var config = Get<ConfigurationMediator>();
            Assert.Equal(Alex, (await Get<DatabaseMediator>().FirstOrDefaultAsync<SolriTra.Mobile.Configuration>()).RegistrantKey);
            Assert.Equal("America/New_York", await config.GetTimezoneId());
            // This leaves the refused token saved; the next test's SignIn saves a fresh one before
            // it loads anything.
            await config.SaveAuthentication(new Authentication { IsAuthenticated = true, AccessToken = "refused" });
            await Assert.ThrowsAsync<SolriTraUnauthorizeException>(() => config.GetConfiguration(forceRefresh: true));
        }

        [Fact]
        public async Task InitialProgramLoadStoresProgramDaysAndTrackColours()
        {
            await SignIn("alex");
            var program = Get<ProgramMediator>();
            await program.GetInitialProgramData();
            Assert.Equal("SolLebEx 2015", (await program.GetProgram()).Name);
            Assert.Equal(new[] { 3, 4 }, (await program.GetAllProgramDays()).Select(d => d.Date.Day));
            // Only categories that carry a colour code count as tracks, so plain categories are
            // left out of the expected names.
            var tracks = await Get<DatabaseMediator>().QueryEntitiesAsync<Category>(c => c.HexColorCode != null);
            Assert.Equal(new[] { "Grid & Storage", "Solar Energy" }, tracks.Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task ScheduleIsReadAddedToAndRemovedFrom()
        {
            await SignIn("alex");
            var schedule = Get<ScheduleMediator>();
            var topics = await Get<ProgramMediator>().GetSessions();
            // Passing true makes the mediator fetch from the server rather than read the stored
            // schedule; alex's seed schedule holds only the keynote.
            Assert.Equal(new[] { "Opening Keynote: The Solar Decade" }, (await schedule.GetAndSaveRegistrantSchedule(true)).Topics.Select(t => t.Title));
            var grid = topics.Single(t => t.Title == "Grid Storage at Scale");
            Assert.True((await schedule.AddSessionToSchedule(grid)).Success);
            Assert.Contains(grid.Id, (await schedule.GetAndSaveRegistrantSchedule(true)).Topics.Select(t => t.Id));
            // Scheduling is turned off for the closing panel's session. The expected message is
            // the app's own ExceptionMessages constant, not the server's text, so the mediator
            // supplies its own wording for this refusal.
            var closed = await schedule.AddSessionToSchedule(topics.Single(t => t.Title == "Closing Panel: Storing the Sun"));
            Assert.Equal((false, ExceptionMessages.NoSchedulingAllow), (closed.Success, closed.Message));
            // Removing the session restores alex's seed schedule, so a later check of the schedule
            // again sees only the keynote.
            Assert.True((await schedule.RemoveSessionFromSchedule(grid)).Success);
            Assert.DoesNotContain(grid.Id, (await schedule.GetAndSaveRegistrantSchedule(true)).Topics.Select(t => t.Id));
        }

        [Fact]
        public async Task DocumentsOfATopicAreFetchedAndStored()
        {
            await SignIn("alex");
            var keynote = Guid.Parse("b3000000-0000-4000-8000-000000000001");
            // The reply must hold exactly one document, and the same single document must then be
            // found in the local database under the topic's id.
            Assert.Equal("Keynote slides", Assert.Single(await Get<ProgramMediator>().GetAndSaveDocumentsForTopic(keynote)).Name);
            Assert.Single(await Get<DatabaseMediator>().QueryEntitiesAsync<Document>(d => d.ObjectId == keynote));
        }

        [Fact]
        public async Task AttendeesAreStoredWithCategoriesAndSearched()
        {
            await SignIn("alex");
            var attendees = Get<AttendeeMediator>();
            await attendees.FetchAttendeesFromAPI(true);
            var sam = await attendees.GetAttendeeByKey(Guid.Parse(Sam));
            // Sam's stored attendee keeps exactly one category link; the search then matches the
            // company name on the server side.
            Assert.Equal(("Sam Rivera", Guid.Parse("ca000000-0000-4000-8000-00000000000c")), (sam.Name, sam.CategoryIds.Single().CategoryId));
            Assert.Equal(new[] { "Sam Rivera" }, (await attendees.SearchAttendeesFromAPI("Sunforge")).Select(a => a.Name));
        }

        [Fact]
        public async Task CompaniesAreStoredWithTheirMapPlaceAndSearched()
        {
            await SignIn("alex");
            var companies = Get<SponsorExhibitorsMediator>();
            await companies.FetchCompaniesFromAPI(true);
            var helio = (await companies.GetAllCompanies()).Single(c => c.Name == "HelioWorks");
            var map = await companies.GetExpoMapForCompany(helio);
            Assert.Equal("HallA", map.SystemId);
            // Counts distinct ids, so a company listed more than once on the map still counts
            // once; three companies share the HallA map.
            Assert.Equal(3, (await companies.GetCompaniesForMap(map)).Select(c => c.Id).Distinct().Count());
            Assert.Equal(new[] { "GridCo" }, (await companies.SearchExhibitorsFromAPI("grid")).Select(c => c.Name));
        }

        [Fact]
        public async Task OptingOutLeavesTheDirectory()
        {
            await SignIn("dana");
            var attendees = Get<AttendeeMediator>();
            // ToggleOptIn's result is compared with the state that was asked for. An empty search
            // then lists every opted-in registrant, so dana must be missing from it.
            Assert.False(await attendees.ToggleOptIn(false));
            Assert.DoesNotContain(Guid.Parse(Dana), (await attendees.SearchAttendeesFromAPI("")).Select(a => a.Key));
            // Opting back in leaves dana listed in the directory for the tests that search it
            // afterwards.
            Assert.True(await attendees.ToggleOptIn(true));
        }

        [Fact]
        public async Task ContributorEmailsAreUpdatedOnTheServer()
        {
            await SignIn("dana");
            // The mail shows up only in the server output that the fixture collects, so the check
            // polls it for up to five seconds instead of reading the reply.
            await Get<AttendeeMediator>().UpdateEmails();
            // dana is a contributor not yet mailed as one: the run's first call (here or at a sign-in in the app) mails her.
            Assert.True(SpinWait.SpinUntil(() => server.Output.Contains("Mail to dana@helioworks.example: Your contributor details"), 5000));
        }

        [Fact]
        public async Task EvaluationIsDownloadedCheckedAndSubmittedOnce()
        {
            await SignIn("alex");
            var evals = Get<EvaluationsMediator>();
            await Get<ProgramMediator>().GetEvaluations();
            // Exactly one session is pending for alex. The submission below stays on the server
            // for the rest of the run, so a second pass against the same server would find nothing
            // pending.
            var pending = Assert.Single(await evals.DownloadAndSaveSessionsToEvaluate());
            Assert.Equal(2, (await evals.GetEvaluation(pending.EvaluationId)).Questions.Count);
            Assert.True((await evals.CanSubmitSurvey(pending.ObjectId, pending.EvaluationId, CancellationToken.None)).Success);
            // Answers are keyed q1, q2 in question order. The first must be the id of one of its
            // choices, since the server refuses any other value for a choice question, and the
            // second is free text.
            var answers = new Dictionary<string, string> { { "q1", "e3000000-0000-4000-8000-000000000005" }, { "q2", "Bright" } };
            Assert.True((await evals.SubmitEvaluation(pending.ObjectId, pending.EvaluationId, answers)).Success);
            // After the submission the same session and survey are refused as already evaluated.
            Assert.False((await evals.CanSubmitSurvey(pending.ObjectId, pending.EvaluationId, CancellationToken.None)).Success);
            Assert.Contains(pending.ObjectId, (await evals.DownloadAndSaveCompletedEvaluations()).Select(c => c.ObjectId));
        }

        [Fact]
        public void AReplyThatDoesNotFitDeserializesToNull()
        {
            // A JSON array cannot become a UserProgram, so TryDeserialize gives null instead of
            // throwing. An object with a Data list deserializes, here to one item.
            Assert.Null(ProgramMediator.TryDeserialize<UserProgram>("[1, 2]"));
            Assert.Single(ProgramMediator.TryDeserialize<UserProgram>(new { Data = new[] { new { ObjectTitle = "t" } } }).Data);
        }

        [Fact]
        public async Task SentMessageReachesTheReceiversInboxAndThreadAndIsMarkedRead()
        {
            await SignIn("alex");
            var messaging = Get<MessagingMediator>();
            // The last argument is null, so this starts a new thread rather than replying to a
            // message.
            Assert.True(await messaging.SendMessage(Sam, "Lunch", "Meet at noon?", null));
            // Signing in as sam switches the same MessagingMediator to the recipient, so the fetch
            // below reads sam's inbox.
            await SignIn("sam");
            var updates = new List<InboxUpdatedMessage>();
            // Collects every InboxUpdatedMessage published from here until the Unregister call, in
            // the order it was sent.
            Messenger.Default.Register<InboxUpdatedMessage>(this, updates.Add);
            await messaging.FetchMessagesAndAnnouncementsFromAPI();
            var received = (await messaging.GetMessageInbox()).Single(m => m.Subject == "Lunch");
            Assert.Equal(("Alex Morgan", false), (received.Author.Name, received.IsRead));
            Assert.Equal("Lunch moved", (await messaging.GetLatestAnnouncement()).Subject);
            var thread = await messaging.GetThread(received.ThreadId);
            Assert.Equal(("Meet at noon?", Alex), (thread.Body, thread.Author.Key));
            // Read before marking; it includes the unread Lunch message.
            var unread = await messaging.GetUnreadMessagesCount();
            await messaging.MarkMessagesAsRead(received.ThreadId);
            await messaging.FetchMessagesAndAnnouncementsFromAPI();
            // Unregistering before the assertions means a failing check cannot leave the handler
            // collecting messages from later tests.
            Messenger.Default.Unregister(this);
            Assert.True((await messaging.GetMessageInbox()).Single(m => m.Subject == "Lunch").IsRead);
            // Three updates are expected: the first fetch gives the starting count, marking the
            // thread read lowers it by one, and the second fetch keeps that lower count.
            Assert.Equal(new[] { unread, unread - 1, unread - 1 }, updates.Select(u => u.UnreadMessageCount));
        }
    }
}
