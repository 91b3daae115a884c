/*
 * Exercises the attendee directory, profiles, message compose, inbox and threads, and the
 * directory opt-in switch through AppHarness against the shared ServerFixture. The helpers chain:
 * Directory opens People and waits for the attendee load, Row and Profile pick and open a person,
 * Compose fills and sends the compose page, and Inbox and Open find a row, check its unread dot
 * and open its thread. Sent subjects carry a fresh Guid, so a test's inbox rows cannot be confused
 * with messages sent by earlier tests. DanaOpensSamsMessage combines these helpers into a
 * send-then-read sequence for two users.
 */
using System;
using System.Linq;
using Albevo.Mobile.Core;
using SolriTra.Mobile;
using Xamarin.Forms;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>People and messages (J19-J26, J39), from MainActivity's start against the server stand-in. Alex's inbox is only read (HomeJobs counts it); messages go between sam and dana.</summary>
    [Collection(ServerFixture.Collection)]
    public class PeopleJobsTests
    {
        /// <summary>
        /// Restarts the app for every test, because xUnit creates a new instance per test.
        /// </summary>
        public PeopleJobsTests(ServerFixture server) => StartApp(server);

        static AttendeesPageViewModel Directory()
        {
            Menu("People");
            var vm = ViewModel<AttendeesPageViewModel>();
            // Called only for its wait on the attendee load; the returned rows are discarded.
            Rows(vm);
            return vm;
        }

        /// <summary>
        /// Each row reads as the group key, a colon, then the name, e.g. "D: Dana Whitfield".
        /// </summary>
        static string[] Rows(AttendeesPageViewModel vm) { Wait(() => vm.SpeakerLoader.IsCompleted, "attendees"); return vm.SpeakerLoader.Result.SelectMany(g => g.Select(a => g.Key + ": " + a.Title)).ToArray(); }

        /// <summary>
        /// Navigates to People again on every call; First throws if no attendee has that title.
        /// </summary>
        static AttendeeCellViewModel Row(string name) => Directory().SpeakerLoader.Result.SelectMany(g => g).First(a => a.Title == name);

        static AttendeeDetailPageViewModel Profile(string name)
        {
            var vm = ViewModel<AttendeeDetailPageViewModel>();
            // The name is checked before the wait, so it must be set as soon as the page opens,
            // before the details load.
            Assert.Equal(name, vm.Name);
            Wait(() => vm.DataSource.IsCompleted, "profile");
            return vm;
        }

        /// <summary>
        /// Only TextCellViewModel rows contribute text, joined per section, e.g. "BIO: Studies cell
        /// lifetimes.".
        /// </summary>
        static string[] Groups(AttendeeDetailPageViewModel vm) => vm.DataSource.Result.Select(g => g.Key + ": " + string.Join(", ", g.OfType<TextCellViewModel>().Select(t => t.Text))).ToArray();

        /// <summary>Types the subject (null: leaves it) and body on the compose page and sends.</summary>
        static MessageComposePageViewModel Compose(string subject, string body)
        {
            var page = Show<MessageComposePage>();
            // A null subject leaves the subject Entry untouched, which replies rely on. Both edits
            // happen in one Run before Send is tapped.
            Run(() => { if (subject != null) Tree(page).OfType<Entry>().Single().Text = subject; page.FindByName<Editor>("ComposeEditor").Text = body; });
            Tap("Send");
            // Returns the view model so callers can check To, Subject and CanEdit after sending.
            return (MessageComposePageViewModel)page.BindingContext;
        }

        static InboxPageViewModel Inbox()
        {
            Menu("Messages");
            var vm = ViewModel<InboxPageViewModel>();
            Wait(() => vm.Messages.IsCompleted, "inbox");
            return vm;
        }

        /// <summary>Whether the inbox on screen shows row's unread dot.</summary>
        static bool Unread(MessagesListCellViewModel row) =>
            Tree(((ViewCell)((ITemplatedItemsView<Cell>)Tree(Shown).OfType<ListView>().Single()).TemplatedItems.First(c => c.BindingContext == row)).View).OfType<BoxView>().Any();

        /// <summary>sam writes to dana from her profile; dana opens it, unread, from her inbox.</summary>
        static MessagesThreadPageViewModel DanaOpensSamsMessage(string subject)
        {
            SignedIn("sam");
            Run(Directory().ItemTappedCommand, Row("Dana Whitfield"));
            Profile("Dana Whitfield");
            Tap("Send Message");
            // A new message lets the user edit both its subject and its recipient.
            Assert.True(Compose(subject, "Hello Dana").CanEdit);
            // Dismisses the success alert before switching user.
            Answer("Success!", "OK");
            SignedIn("dana");
            return Open(r => r.Subtitle == subject, true);
        }

        /// <summary>Opens Messages and the row which picks, after checking its unread dot; the thread page's view model once loaded.</summary>
        static MessagesThreadPageViewModel Open(Func<MessagesListCellViewModel, bool> which, bool unread)
        {
            var inbox = Inbox();
            // First throws if no row matches.
            var row = inbox.Messages.Result.First(which);
            // The dot is checked before tapping, because opening the thread marks it read.
            Assert.Equal(unread, Unread(row));
            Run(inbox.ItemTappedCommand, row);
            var thread = ViewModel<MessagesThreadPageViewModel>();
            // "?." tolerates Messages being null until the thread starts loading.
            Wait(() => thread.Messages?.IsCompleted == true, "thread");
            return thread;
        }

        [Fact]
        public void J19_TheDirectoryListsAttendeesAToZAndFiltersThem()
        {
            SignedIn("alex");
            var vm = Directory();
            Assert.Equal(new[] { "A: Alex Morgan", "D: Dana Whitfield", "S: Sam Rivera" }, Rows(vm));
            OpenFilters();
            ToggleFilter("Researcher");
            Tap("Done");
            // The Researcher filter leaves Dana and Sam.
            Wait(() => Rows(vm).Length == 2, "filtered attendees");
            Assert.Equal(new[] { "D: Dana Whitfield", "S: Sam Rivera" }, Rows(vm));
            Tap("Reset");
            Wait(() => Rows(vm).Length == 3, "all attendees again");
            Run(vm.RefreshListData); // pull to refresh
            // Looks up the view model again after the refresh and expects all three attendees.
            Assert.Equal(3, Rows(ViewModel<AttendeesPageViewModel>()).Length);
        }

        [Fact]
        public void AFullPageOfAttendeesStaysWhenScrollingToTheEndFindsNoMore()
        {
            SignedIn("alex");
            var db = Get<DatabaseMediator>();
            // Adds 37 attendees, "Zoe Page00" to "Zoe Page36" (the format pads to two digits).
            // With the three existing attendees that makes 40 rows.
            Await(async () => { await db.SaveEntitiesAsync(Enumerable.Range(0, 37).Select(i => new SolriTra.Mobile.Attendee { Id = Guid.NewGuid(), Key = Guid.NewGuid(), Name = $"Zoe Page{i:00}" })); return 0; });
            try
            {
                var vm = Directory();
                Assert.Equal(40, Rows(vm).Length); // one full page
                var list = Tree(Shown).OfType<ProgressiveLoadListView>().Single();
                var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                // The last group is "Z", because every added name starts with Zoe.
                var last = groups.GetGroup(groups.Count - 1);
                Run(() => list.SendCellAppearing(last[last.Count - 1])); // scrolled to the end
                // The command turning unusable marks that the attempt to load more has finished
                // and found nothing.
                Wait(() => !vm.LoadMoreAttendeesCommand.CanExecute(null), "the next page");
                Assert.Equal(40, Rows(vm).Length);
            }
            finally { Await(async () => { await db.DeleteWhereAsync<SolriTra.Mobile.Attendee>(a => a.Name.StartsWith("Zoe Page")); return 0; }); }
        }

        [Fact]
        public void J20_AnAttendeesProfileShowsThePersonCategoriesAndBio()
        {
            SignedIn("alex");
            Run(Directory().ItemTappedCommand, Row("Sam Rivera"));
            var vm = Profile("Sam Rivera");
            Assert.Equal(("Research Fellow", "Sunforge Labs"), (vm.Title, vm.Company));
            Assert.Equal(new[] { "BIO: Studies cell lifetimes.", "ATTENDEE TYPE: Researcher" }, Groups(vm));
            Run(vm.ExpandDescriptionCommand);
            Assert.Equal("Studies cell lifetimes.", ((ExpandDescriptionModalPageViewModel)Show<ExpandedDescriptionModalPage>().BindingContext).Text);
        }

        [Fact]
        public void J21_APresentersProfileOpensFromASessionsSpeakerCell()
        {
            SignedIn("alex");
            // Loads one fixed session by its id and opens its details page directly.
            var topic = Await(() => Get<ProgramMediator>().GetTopic(new Guid("b3000000-0000-4000-8000-000000000001")));
            Run(() => Get<INavigationService>().NavigateTo("SessionDetailsPage", topic));
            var session = ViewModel<SessionDetailsPageViewModel>();
            Wait(() => session.DataSource.IsCompleted, "session details");
            // Single throws unless the session has exactly one speaker cell.
            Run(session.ItemTappedCommand, session.DataSource.Result.SelectMany(g => g).OfType<SpeakerCellViewModel>().Single());
            var vm = Profile("Dana Whitfield");
            Assert.Equal(new[] { "BIO: Dana has built solar farms on four continents.", "ATTENDEE TYPE: Researcher" }, Groups(vm));
        }

        [Fact]
        public void J22_AMessageFromADirectoryRowReachesTheReceiver()
        {
            // The "N" format gives 32 hex digits without hyphens, making the subject unique.
            var subject = "Lunch? " + Guid.NewGuid().ToString("N");
            SignedIn("sam");
            // The row's disclosure opens compose addressed to Dana without going through her
            // profile.
            Run(Row("Dana Whitfield").DetailDisclosureTappedCommand);
            var compose = Compose(subject, "Meet at noon?");
            Assert.Equal(("Dana Whitfield", true), (compose.To, compose.CanEdit));
            Answer("Success!", "OK");
            Assert.IsType<AttendeesPage>(Show<AttendeesPage>());
            SignedIn("dana");
            var row = Inbox().Messages.Result.First();
            // The inbox is newest first, so First is the message just sent.
            Assert.Equal(("Sam Rivera", subject, true), (row.Title, row.Subtitle, Unread(row)));
        }

        [Fact]
        public void AnEmptySubjectOrBodyIsRefused()
        {
            SignedIn("sam");
            Run(Directory().ItemTappedCommand, Row("Dana Whitfield"));
            Profile("Dana Whitfield");
            Tap("Send Message");
            Compose("", "Hello");
            // Answer dismisses the alert and returns its message text.
            Assert.Equal("Please enter a subject", Answer("Error", "OK"));
            // A body of only whitespace counts as empty.
            Compose("Hello", " ");
            Assert.Equal("Please enter some message text", Answer("Error", "OK"));
            // After both refusals the user stays on the compose page.
            Assert.IsType<MessageComposePage>(Shown);
        }

        [Fact]
        public void J23_TheInboxListsMessagesAndAnnouncementsNewestFirstUnreadMarked()
        {
            SignedIn("alex");
            var rows = Inbox().Messages.Result;
            Assert.Equal(new[] { "Announcement: Lunch moved", "Sam Rivera: Coffee?", "Announcement: Welcome" }, rows.Select(r => r.Title + ": " + r.Subtitle));
            Assert.True(Unread(rows[0]) && Unread(rows[2]));
        }

        [Fact]
        public void J24_AThreadOpensIsMarkedReadAndTheReplyJoinsIt()
        {
            var subject = "Slides " + Guid.NewGuid().ToString("N");
            var thread = DanaOpensSamsMessage(subject);
            Assert.Equal((subject, "Hello Dana"), (thread.Title, thread.Messages.Result.Single().Text));
            Tap("Reply");
            var reply = Compose(null, "Sure, here they are");
            // A reply fixes both its subject and its recipient.
            Assert.Equal((false, subject, "Sam Rivera"), (reply.CanEdit, reply.Subject, reply.To));
            Answer("Success!", "OK");
            // Opening the thread has marked it read for dana.
            Open(r => r.Subtitle == subject, false);
            SignedIn("sam");
            // In sam's inbox the row is titled with the other person's name.
            thread = Open(r => r.Subtitle == subject && r.Title == "Dana Whitfield", true);
            // Each message's text is paired with its horizontal alignment: the first message is at
            // Start and the reply at End.
            Assert.Equal(new[] { "Hello Dana Start", "Sure, here they are End" }, thread.Messages.Result.Select(m => m.Text + " " + m.HorizontalOptions.Alignment));
        }

        [Fact]
        public void AnAnnouncementOpensWithoutReplyAndIsThenRead()
        {
            SignedIn("jo");
            var vm = Open(r => r.Subtitle == "Welcome", true);
            // Announcements have no reply, so compose is disabled.
            Assert.Equal(("Announcement", false), (vm.Title, vm.ComposeEnabled));
            Assert.False(Shown.ToolbarItems.Single(t => t.Text == "Reply").IsEnabled);
            Assert.StartsWith("Welcome to SolLebEx 2015!", vm.Messages.Result.Single().Text);
            var shownOnUiThread = RaisedOnMainThread(vm, nameof(vm.TableVisible));
            Run(vm.RefreshListData);
            Wait(() => vm.TableVisible, "the announcement again");
            Assert.Equal(new[] { true, true }, shownOnUiThread); // hidden, then shown: the bindings are updated on the UI thread
            Open(r => r.Subtitle == "Welcome", false);
        }

        [Fact]
        public void J25_TheOtherPersonsProfileOpensFromTheThread()
        {
            Run(DanaOpensSamsMessage("Profile " + Guid.NewGuid().ToString("N")).NavigateToProfile);
            Assert.Equal(new[] { "BIO: Studies cell lifetimes.", "ATTENDEE TYPE: Researcher" }, Groups(Profile("Sam Rivera")));
        }

        [Fact]
        public void J26_NewConversationOffersTheAttendeeList()
        {
            SignedIn("alex");
            Inbox();
            // Taps "New" within the first child of the tabbed page.
            Tap("New", ((TabbedPage)Shown.Parent).Children[0]);
            // Picks "Attendees List" from the "Go to..." choice.
            Answer("Go to...", "Attendees List");
            Assert.Contains("S: Sam Rivera", Rows(ViewModel<AttendeesPageViewModel>()));
        }

        [Fact]
        public void J39_TheOptInSwitchShowsAndChangesTheDirectoryOptInOnTheServer()
        {
            SignedIn("dana");
            // Asks the server directory whether dana is listed.
            bool Listed() => Await(() => Get<AttendeeMediator>().SearchAttendeesFromAPI("Whitfield")).Any();
            (SettingsSwitchCell, Switch) OptIn()
            {
                Menu("Settings");
                // Takes the single switch cell in the table's first section, along with its
                // Switch.
                var cell = Tree(Show<SettingsPage>()).OfType<TableView>().Single().Root[0].OfType<SettingsSwitchCell>().Single();
                return (cell, Tree(cell.View).OfType<Switch>().Single());
            }
            var (refused, refusedToggle) = OptIn();
            ServerRefuses(() =>
            {
                // The cell is made to appear before the switch is toggled, as it would be when the
                // page renders it.
                Run(() => { refused.SendAppearing(); refusedToggle.IsToggled = false; });
                // Waits for the switch to become enabled again after the refused request.
                Wait(() => refusedToggle.IsEnabled, "the switch enabled again after the refusal");
            });
            // The refused change leaves dana listed.
            Assert.True(Listed());
            foreach (var on in new[] { false, true })
            {
                var (cell, toggle) = OptIn();
                // The switch starts in the opposite state: on before it is turned off, and off
                // before it is turned on.
                Assert.Equal(!on, toggle.IsToggled);
                Run(() => { cell.SendAppearing(); toggle.IsToggled = on; });
                // Waits until the switch is enabled again and its view model reports the new
                // state.
                Wait(() => toggle.IsEnabled && ((SettingsSwitchCellViewModel)cell.BindingContext).IsToggled == on, "the switch");
                Assert.Equal(on, Listed());
            }
        }
    }
}
