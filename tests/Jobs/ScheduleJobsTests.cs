/*
 * Drives the app's schedule features the way a user would. Each test starts the app against the
 * shared server fixture and signs in a registrant. It then opens pages from the side menu and taps
 * rows, toolbar items and dialogs. Helpers find the first list on screen, read its rows from the
 * cells the platform builds, and raise row taps on it, so the app's own cell view models and
 * navigation handle them. Loaded data is read from view-model task properties once they complete.
 * Some tests change a registrant's schedule on the server directly, or read the calendar feed to
 * see what the app sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.Content;
using SolriTra.Mobile;
using SolriTra.Mobile.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>Sessions, schedule and calendar (J8-J18), from MainActivity's start against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class ScheduleJobsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test begins from a freshly started
        /// app while sharing the one server of the collection fixture.
        /// </summary>
        public ScheduleJobsTests(ServerFixture server) => StartApp(server);

        /// <summary>
        /// Alex and Jo are registrant keys and K1 is a topic key. They go into the calendar feed
        /// path and into the schedule endpoint's query, so they must match the keys the server
        /// holds.
        /// </summary>
        const string Alex = "a1000000-0000-4000-8000-000000000001", Jo = "a1000000-0000-4000-8000-000000000003", K1 = "b3000000-0000-4000-8000-000000000001";

        /// <summary>
        /// Opens Schedule from the side menu and waits for the session loader to finish, so callers
        /// can read SessionLoader.Result without blocking or finding it empty.
        /// </summary>
        static SessionCatalogPageViewModel Catalogue()
        {
            Menu("Schedule");
            var vm = ViewModel<SessionCatalogPageViewModel>();
            Wait(() => vm.SessionLoader.IsCompleted, "session catalogue");
            return vm;
        }

        /// <summary>
        /// Flattens the day groups and sorts the codes, so the string ignores both grouping and
        /// order within a group. Five topics over two days always give "K1 K2 W1 W2 W3".
        /// </summary>
        static string Codes(SessionCatalogPageViewModel vm) => string.Join(" ", vm.SessionLoader.Result.SelectMany(g => g).Select(t => t.Code).OrderBy(c => c));

        /// <summary>The rows of the list on screen as the platform makes them: group (-1 without grouping), index and cell.</summary>
        static List<(int g, int i, Cell cell)> Rows()
        {
            // Takes the first ListView in the shown page's element tree; every page these helpers
            // use has one list.
            var list = Tree(Shown).OfType<ListView>().First();
            // The templated items are the cells built from the list's item template, so each
            // cell's BindingContext is the row's view model rather than the raw item.
            var t = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            // With grouping, each group is expanded into (group, index, cell); without it the
            // group is -1. TapRow relies on that -1 to pick the right tap overload.
            return list.IsGroupingEnabled ? Enumerable.Range(0, t.Count).SelectMany(g => { var grp = t.GetGroup(g); return Enumerable.Range(0, grp.Count).Select(i => (g, i, grp[i])); }).ToList()
                : Enumerable.Range(0, t.Count).Select(i => (-1, i, t[i])).ToList();
        }

        /// <summary>
        /// First throws when no row has a T binding context that which accepts, so a missing row
        /// fails the test here.
        /// </summary>
        static T Row<T>(Func<T, bool> which) where T : class => Rows().Select(r => r.cell.BindingContext as T).First(c => c != null && which(c));

        /// <summary>Taps the first row of the list on screen whose view model is a T that which picks.</summary>
        static void TapRow<T>(Func<T, bool> which = null) where T : class
        {
            var list = Tree(Shown).OfType<ListView>().First();
            // A null which accepts any row of type T, so the first such row is tapped.
            var (g, i, cell) = Rows().First(r => r.cell.BindingContext is T c && (which == null || which(c)));
            // The list's tap overloads differ for flat and grouped lists; a grouped tap with group
            // -1 would not reach the row.
            Run(() => { if (g < 0) list.NotifyRowTapped(i, cell); else list.NotifyRowTapped(g, i, cell); });
        }

        /// <summary>
        /// Reads the catalogue row itself, so the catalogue must be on screen. The returned view
        /// model stays bound to that row, so later checks see its icon change.
        /// </summary>
        static SessionCellViewModel Session(string code) => Row<SessionCellViewModel>(s => s.Topic.Code == code);

        /// <summary>Taps the session's row in the catalogue (opened unless on screen), without a code takes the page on screen; the details' view model once loaded.</summary>
        static SessionDetailsPageViewModel Details(string code = null)
        {
            // Opens the catalogue only when a code is given and another page is on screen, so
            // repeated calls from a details page go back through the menu.
            if (code != null && !(Shown is SessionCatalogPage)) Catalogue();
            if (code != null) TapRow<SessionCellViewModel>(s => s.Topic.Code == code);
            // Without a code, this is the details page already on screen, for example one opened
            // by tapping a calendar row.
            var vm = ViewModel<SessionDetailsPageViewModel>();
            Wait(() => vm.DataSource.IsCompleted, "session details");
            return vm;
        }

        /// <summary>
        /// Fetches a registrant's calendar feed from the server and blocks until it arrives; tests
        /// search it for SUMMARY lines to see what the server holds.
        /// </summary>
        static string Ics(string key) => new HttpClient().GetStringAsync($"{Server.BaseUrl}/ics/{key}.ics").Result;

        /// <summary>Changes a registrant's schedule on the server, as another device of theirs would.</summary>
        static void ServerSchedule(string action, string key, string topic)
        {
            using var http = new HttpClient();
            // The schedule endpoint expects these two headers; the test adds them by hand because
            // it bypasses the app's client.
            http.DefaultRequestHeaders.Add("code", "sollebex2015");
            http.DefaultRequestHeaders.Add("apikey", "sl2015-7f3c9a51");
            // action is "add" or "remove". The assertion fails the test unless the server's JSON
            // reports success, so a bad key or topic stops the test here.
            Assert.Contains("\"Success\":true", http.PostAsync($"{Server.BaseUrl}/2.3/schedule/{action}?registrantkey={key}&Id={topic}", null).Result.Content.ReadAsStringAsync().Result);
        }

        static MyCalendarPage Calendar()
        {
            Menu("My Calendar");
            // The page selects the current day's tab itself 250 ms after it opens; a tab chosen before that may be left unloaded.
            Wait(() => Shown?.Parent is MyCalendarPage p && p.Children.Count == 2 && p.BindingContext is CalendarPageViewModel vm
                && vm.SelectedItem != null && p.CurrentPage.BindingContext == vm.SelectedItem, "day tabs, the current day selected");
            // The shown page is the selected day tab, so its parent is the calendar's tabbed page.
            return (MyCalendarPage)Shown.Parent;
        }

        /// <summary>Opens My Calendar on day tab index; the titles of that day's items once loaded.</summary>
        static string Day(int index)
        {
            // Calendar() first waits for the page's own selection of the current day, so the
            // switch below is not overwritten by it.
            var tabs = Calendar();
            Run(() => tabs.CurrentPage = tabs.Children[index]);
            var day = ViewModel<CalendarTabPageViewModel>();
            // Schedule stays null until the tab's view model starts loading, hence the null-safe
            // check.
            Wait(() => day.Schedule?.IsCompleted == true, "day " + index);
            return string.Join(", ", day.Schedule.Result.Select(s => s.Title));
        }

        [Fact]
        public void J8_TheCatalogueListsTheTopicsByDayJumpsToNowAndRefreshes()
        {
            SignedIn("alex");
            var vm = Catalogue();
            // The catalogue groups topics by day, and each group key's Day gives two groups here,
            // in order.
            Assert.Equal(new[] { 3, 4 }, vm.SessionLoader.Result.Select(g => g.Key.Day));
            Assert.Equal("K1 K2 W1 W2 W3", Codes(vm));
            // Load-more stays disabled because the first page already held every topic.
            Assert.False(vm.LoadMoreSessionsCommand.CanExecute(null)); // the first page held every topic
            var list = Tree(Shown).OfType<ListView>().First();
            ScrollToRequestedEventArgs scroll = null;
            // A ListView that is not platform-enabled keeps a ScrollTo request pending instead of
            // raising ScrollToRequested, so the handler below would never run.
            list.IsPlatformEnabled = true;
            list.ScrollToRequested += (s, e) => scroll = e;
            Tap("Now");
            Wait(() => scroll != null, "scroll to now");
            // The templated-list form of the event args exposes the item being scrolled to, here a
            // Topic. With every session over, Now scrolls to the last one.
            Assert.Equal("W3", ((SolriTra.Mobile.Topic)((ITemplatedItemsListScrollToRequestedEventArgs)scroll).Item).Code); // every session is over: the last one
            // Keeping the current task lets the wait tell a fresh load from the finished one.
            var loaded = vm.SessionLoader.Task;
            Run(list.RefreshCommand);
            Wait(() => vm.SessionLoader.Task != loaded && vm.SessionLoader.IsCompleted, "refresh");
            Assert.Equal("K1 K2 W1 W2 W3", Codes(vm));
        }

        [Fact]
        public void TheCatalogueLoadsTopicsPageByPageInStartOrder()
        {
            SignedIn("alex");
            Catalogue();
            // Asks the mediator for three pages of two topics each. With five topics the sizes are
            // 2, 2 and 1.
            var pages = Enumerable.Range(0, 3).Select(p => Await(() => Get<ProgramMediator>().GetFilteredTopicsByPage(p, 2))).ToList();
            Assert.Equal(new[] { 2, 2, 1 }, pages.Select(p => p.Count));
            // The replace accepts W1 and W2 in either order, since the expected start order only
            // fixes the other three.
            Assert.Equal("K1 W1 W2 K2 W3", string.Join(" ", pages.SelectMany(p => p).Select(t => t.Code)).Replace("W2 W1", "W1 W2"));
        }

        /// <summary>
        /// Renders each filter section as "Title: text, text", with " on" after toggled entries,
        /// and sections joined by " / ".
        /// </summary>
        static string Sections() => string.Join(" / ", FilterTable()
            .Select(s => s.Title + ": " + string.Join(", ", s.Select(c => ((FilterCellViewModel)c.BindingContext).Text + (((FilterCellViewModel)c.BindingContext).IsToggled ? " on" : "")))));

        [Fact]
        public void J9_FiltersListTheCategoriesDoneAppliesThemResetClearsThemCancelLeavesThem()
        {
            SignedIn("alex");
            var vm = Catalogue();
            OpenFilters();
            Assert.Equal("Track: Grid & Storage, Solar Energy / Session Type: Keynote, Workshop", Sections());
            // Only the Workshop entry is toggled, so after Done the catalogue should narrow to the
            // two workshops.
            ToggleFilter("Workshop");
            Tap("Done");
            // Done closes the filters and reloads the catalogue, so the wait needs all three: the
            // page back, the load complete and the narrowed codes.
            Wait(() => Shown is SessionCatalogPage && vm.SessionLoader.IsCompleted && Codes(vm) == "W1 W2", "the workshops");
            OpenFilters();
            Assert.Equal("Track: Grid & Storage, Solar Energy / Session Type: Keynote, Workshop on", Sections());
            var filters = (FilterPageViewModel)Shown.BindingContext;
            Run(() => { Shown.SendDisappearing(); Shown.SendAppearing(); }); // left and shown again
            // The table is hidden while the page reloads on appearing; reading sections before
            // TableVisible could see an empty table.
            Wait(() => filters.TableVisible, "the filters shown again");
            Assert.Equal("Track: Grid & Storage, Solar Energy / Session Type: Keynote, Workshop on", Sections());
            Tap("Reset");
            // Reset clears the toggles on the page at once, before anything is applied.
            Assert.Equal("Track: Grid & Storage, Solar Energy / Session Type: Keynote, Workshop", Sections());
            Tap("Cancel");
            Show<SessionCatalogPage>();
            // Cancel discards the reset, so the catalogue keeps only the workshops.
            Assert.Equal("W1 W2", Codes(vm));
            OpenFilters();
            // Reset followed by Done applies an empty filter, which brings all five topics back.
            Tap("Reset");
            Tap("Done");
            Wait(() => Shown is SessionCatalogPage && vm.SessionLoader.IsCompleted && Codes(vm) == "K1 K2 W1 W2 W3", "every session");
        }

        [Fact]
        public void J10_TheAgendaListsTheAgendaItemsByDay()
        {
            SignedIn("alex");
            Catalogue();
            // The catalogue is the first tab of the schedule page; the agenda is the second.
            var tabs = (TabbedPage)Shown.Parent;
            Run(() => tabs.CurrentPage = tabs.Children[1]);
            var vm = ViewModel<AgendaCatalogPageViewModel>();
            Wait(() => vm.AgendaLoader.IsCompleted, "agenda");
            // Agenda items come grouped by day, two groups, and each one's titles joined in order.
            Assert.Equal(new[] { "Registration, Lunch", "Expo Reception" }, vm.AgendaLoader.Result.Select(g => string.Join(", ", g.Select(a => a.Title))));
        }

        [Fact]
        public void J11_SessionDetailsShowTheSessionItsPeoplePlaceResourcesCategoriesAndEvaluation()
        {
            SignedIn("alex");
            var vm = Details("W2");
            var feedback = vm.DataSource.Result.SelectMany(g => g).OfType<SessionDetailsEvaluationCellViewModel>().Single();
            // The evaluation cell's title is waited on, because it may still be unset when
            // DataSource completes.
            Wait(() => feedback.ButtonTitle == "Take Evaluation", "the evaluation cell");
            // Maps each cell view model to its visible text. The first matching arm wins, so a
            // type that fits an earlier arm never reaches a later one. The fallback puts an
            // unexpected cell's type name into the failure message.
            string Text(BaseDynamicListViewCellViewModel c) => c switch
            {
                SessionDetailsTitleCellViewModel t => $"{t.SessionCode} {t.SessionTitle} {t.StartDate} {t.Time}",
                ExpandDescriptionCellViewModel d => d.Description,
                IconCellViewModel i => i.Title,
                TextCellViewModel t => t.Text,
                CallToActionButtonListViewCellViewModel b => b.ButtonTitle,
                _ => c.GetType().Name
            };
            // Each group renders as "key title: texts". The title group's key is empty, which is
            // why the first entry starts with ": ".
            Assert.Equal(new[] { ": W2 Grid Storage at Scale Tuesday, March 03 10:30 AM - 11:30 AM", "DESCRIPTION: Batteries, pumped hydro and the city grid.",
                "PRESENTERS: Ines Kowalski", "LOCATION: Room: Room 102", "RESOURCES: Storage workshop handout", "TRACK: Grid & Storage", "FEEDBACK: Take Evaluation", "SESSION TYPE: Workshop", "AUDIENCE: Utilities" },
                vm.DataSource.Result.Select(g => g.Key.Title + ": " + string.Join(", ", g.Select(Text))));
        }

        [Fact]
        public void AnEvaluatedSessionsFeedbackCellTappedStaysCompletedAndIsNotLeftBusy()
        {
            SignedIn("sam");
            // The signed-in registrant has already evaluated this session, so the cell should read
            // as completed.
            var feedback = Details("K1").DataSource.Result.SelectMany(g => g).OfType<SessionDetailsEvaluationCellViewModel>().Single();
            Wait(() => feedback.ButtonTitle == "Evaluation Completed", "the evaluation cell");
            // Records every IsBusy value the cell raises, so a busy spell that has ended by the
            // time of the asserts is still seen.
            var busy = Recorded(feedback, nameof(feedback.IsBusy), () => feedback.IsBusy);
            TapRow<SessionDetailsEvaluationCellViewModel>();
            Wait(() => !feedback.IsBusy, "the cell's check done");
            // The first recorded change must be to busy: the tap did start a check. The wait above
            // proves it ended.
            Assert.True(busy.First());
            Assert.Equal("Evaluation Completed", feedback.ButtonTitle);
            // The completed evaluation does not navigate, so the details page stays on screen.
            Assert.IsType<SessionDetailsPage>(Shown);
        }

        [Fact]
        public void J12_AddingAndRemovingASessionChangesTheServerScheduleAndTheRowIcons()
        {
            SignedIn("alex");
            Catalogue();
            // The catalogue row is taken before opening the details, so the same row view model
            // can be checked after returning.
            var row = Session("W2");
            // plus.png marks a session not in the registrant's schedule; check.png marks one that
            // is.
            Wait(() => row.ButtonIconSource == "plus.png", "the row's add icon");
            var details = Details("W2");
            Tap("My Calendar");
            Wait(() => details.MyCalendarIcon == ToolbarIcons.CheckNoFill, "the details' added icon");
            // The server's calendar feed now lists the session, so the add reached the server and
            // was not only a local change.
            Assert.Contains("SUMMARY:Grid Storage at Scale", Ics(Alex));
            // Adding from the details page also updates the catalogue row, without a reload.
            Assert.Equal("check.png", row.ButtonIconSource);
            Run(Get<INavigationService>().GoBack);
            Show<SessionCatalogPage>();
            Run(row.ButtonTapCommand);
            // IsWorking is waited on too, so the removal is finished before the server feed is
            // read.
            Wait(() => row.ButtonIconSource == "plus.png" && !row.IsWorking, "the row's add icon again");
            Assert.DoesNotContain("Grid Storage at Scale", Ics(Alex));
        }

        [Fact]
        public void AddingASessionThatAllowsNoSchedulingSaysSoAndKeepsTheAddIcon()
        {
            SignedIn("alex");
            Catalogue();
            // This session allows no scheduling, so tapping its add button should only raise the
            // calendar dialog.
            var row = Session("K2");
            Wait(() => row.ButtonIconSource == "plus.png", "the row's add icon");
            Run(row.ButtonTapCommand);
            // Answer dismisses the dialog with OK and returns its message, which must be the
            // no-scheduling text.
            Assert.Equal(ExceptionMessages.NoSchedulingAllow, Answer(ExceptionMessages.CalendarDialogTitle, "OK"));
            Assert.Equal("plus.png", row.ButtonIconSource);
            // The session's title stays out of the server feed, so nothing was sent.
            Assert.DoesNotContain("Closing Panel", Ics(Alex));
        }

        [Fact]
        public void J13_OneNoteOpensOneNoteOrItsStorePage()
        {
            SignedIn("alex");
            Details("K1");
            Tap("OneNote");
            // The app's tap starts an intent whose data is the store listing for the app.
            Assert.Equal("market://details?id=com.microsoft.office.onenote", ContextWrapper.StartedIntents.Last().Data.ToString());
        }

        [Fact]
        public void J14_TheDocumentAndFloorPlanLinksOpenTheirUris()
        {
            SignedIn("alex");
            Details("K1");
            // The document row opens its file's URL through the platform services, which record
            // each URI they open.
            TapRow<DocumentCellViewModel>();
            Assert.Equal(Server.BaseUrl + "/files/keynote-slides.pdf", AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
            // With a code, Details reopens the catalogue from the menu, because the details page
            // is on screen.
            Details("W3");
            // For this session the contact row opens the floor-plan image.
            TapRow<ContactCellViewModel>();
            Assert.Equal(Server.BaseUrl + "/files/floor-1.png", AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
        }

        [Fact]
        public void J15_ALongDescriptionAndMoreAttributesOpenInTheirOwnPages()
        {
            SignedIn("alex");
            Details("W3");
            // The row shows the description cut short with an ellipsis; tapping it opens a modal
            // holding the full text.
            Assert.EndsWith("before conne...", Row<ExpandDescriptionCellViewModel>(d => true).Description);
            TapRow<ExpandDescriptionCellViewModel>();
            Assert.EndsWith("apply to installers and homeowners.", ViewModel<ExpandDescriptionModalPageViewModel>().Text);
            Tap("Done");
            Show<SessionDetailsPage>();
            // The "more" attribute row opens a list page with every audience value, more than the
            // details page shows.
            TapRow<AttributeMoreCellViewModel>();
            var list = ViewModel<AttributeListPageViewModel>();
            Assert.Equal("Audience: Homeowners, Installers, Utilities, Policy Makers", list.Title + ": " + string.Join(", ", list.DataSource.Select(t => t.Text)));
            Tap("Done");
            Show<SessionDetailsPage>();
        }

        [Fact]
        public void J16_MyCalendarShowsEachDayWithMySessionsMeetingsAndAgenda()
        {
            SignedIn("sam");
            // Day 0 mixes the registrant's sessions, agenda items and a meeting in one list. The
            // replace accepts the two sessions in either order.
            Assert.Equal("Registration, Opening Keynote: The Solar Decade, Perovskite Cells in Practice, Grid Storage at Scale, Lunch, HelioWorks booth visit", Day(0).Replace("Grid Storage at Scale, Perovskite Cells in Practice", "Perovskite Cells in Practice, Grid Storage at Scale"));
            // Taps the first session row in the day's list, which opens that session's details.
            TapRow<SessionCellViewModel>();
            // Called without a code, Details reads the page this tap opened.
            Assert.Equal("Opening Keynote: The Solar Decade", ((SessionDetailsTitleCellViewModel)Details().DataSource.Result[0][0]).SessionTitle);
            // Day reopens My Calendar from the menu and switches to the second tab, which holds
            // only an agenda item.
            Assert.Equal("Expo Reception", Day(1));
            var tabs = Calendar();
            Assert.Equal(new[] { "Tuesday, Mar 03", "Wednesday, Mar 04" }, tabs.Children.Select(p => p.Title));
            // Now selects the current day's tab (the last day, the event being over), on the UI thread.
            Run(() => tabs.CurrentPage = tabs.Children[0]);
            var vm = (CalendarPageViewModel)tabs.BindingContext;
            // Records, for each SelectedItem change, whether it was raised on the main thread.
            var selectedOnUiThread = RaisedOnMainThread(vm, nameof(vm.SelectedItem));
            Tap("Now", tabs);
            Wait(() => tabs.CurrentPage == tabs.Children[1], "the last day");
            // Exactly one change was raised, and it ran on the main thread.
            Assert.Equal(new[] { true }, selectedOnUiThread);
        }

        [Fact]
        public void ADayWithNothingOfMineShowsOnlyTheAgendaAndARefreshBringsWhatTheServerAdded()
        {
            SignedIn("jo");
            // This registrant has no sessions or meetings on day 0, so only the agenda items
            // appear.
            Assert.Equal("Registration, Lunch", Day(0));
            // Adds a session on the server behind the app's back; the finally block removes it so
            // other tests sharing the server see the seeded schedule.
            ServerSchedule("add", Jo, K1);
            try
            {
                var day = ViewModel<CalendarTabPageViewModel>();
                // Keeping the loaded task lets the wait tell the refreshed load from the one
                // already done.
                var loaded = day.Schedule;
                Run(Tree(Shown).OfType<ListView>().First().RefreshCommand);
                Wait(() => day.Schedule != loaded && day.Schedule.IsCompleted, "refresh");
                Assert.Equal("Registration, Opening Keynote: The Solar Decade, Lunch", string.Join(", ", day.Schedule.Result.Select(s => s.Title)));
            }
            finally { ServerSchedule("remove", Jo, K1); }
        }

        [Fact]
        public void WithNoScheduleStoredADayHasNoSessionsAndNoMeetings()
        {
            SignedIn("alex");
            var schedule = Get<ScheduleMediator>();
            // Deletes every stored RegistrantSchedule row, so the mediator finds no schedule
            // locally.
            Await(async () => { await Get<Albevo.Mobile.Core.DatabaseMediator>().DeleteAllEntitiesAsync<SolriTra.Mobile.RegistrantSchedule>(true); return 0; });
            try
            {
                Assert.Empty(Await(() => schedule.GetSessionsForDate(new DateTime(2015, 3, 3))));
                Assert.Empty(Await(() => schedule.GetMeetingsForDate(new DateTime(2015, 3, 3))));
            }
            finally { Await(() => schedule.GetAndSaveRegistrantSchedule(true)); }
        }

        [Fact]
        public void J17_ExportOpensTheCalendarLinkFromTheServer()
        {
            SignedIn("alex");
            Tap("Export", Calendar());
            // Export opens the registrant's calendar feed URL; the wait compares the last URI
            // opened against it.
            Wait(() => AndroidPlatformServices.OpenedUris.LastOrDefault()?.AbsoluteUri == $"{Server.BaseUrl}/ics/{Alex}.ics", "the calendar link");
            Assert.Contains("SUMMARY:Opening Keynote: The Solar Decade", Ics(Alex));
        }

        [Fact]
        public void J18_AddFromMyCalendarOffersSessionsAndOpensTheSchedule()
        {
            SignedIn("alex");
            // Add offers a choice of item types. Answering "Session" must open the schedule
            // catalogue.
            Tap("Add", Calendar());
            Answer("Choose an item to add", "Session");
            Show<SessionCatalogPage>();
        }
    }
}
