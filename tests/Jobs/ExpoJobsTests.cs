/*
 * Drives the app's expo screens through the AppHarness helpers against the shared ServerFixture
 * and checks both the widgets on screen and their view models. The helpers build on each other:
 * SignedIn waits for the start-up load, Exhibitors opens the exhibitors tab and forces a fresh
 * load, Company then taps a row and waits for its details, and Search submits text on the search
 * page. Groups, Name and Names turn any list view into a comma-joined string of row titles, and
 * TapRow raises a row tap at the row's group and index. Links are checked through the last URI the
 * app handed to AndroidPlatformServices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Albevo.Mobile.Domain.State;
using SolriTra.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>Exhibitors, sponsors, expo maps, places and search (J27-J34), from MainActivity's start against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class ExpoJobsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts the app again against
        /// the shared fixture.
        /// </summary>
        public ExpoJobsTests(ServerFixture server) => StartApp(server);

        /// <summary>
        /// The four company names in A-to-Z order, in the same ", "-joined form that Names returns,
        /// so J27 and J28 can compare whole lists.
        /// </summary>
        const string All = "GridCo, HelioWorks, Sunforge Labs, Voltaic Press";
        /// <summary>
        /// Reads the most recently opened URI; LINQ's Last throws if nothing has been opened yet.
        /// </summary>
        static string Uri => AndroidPlatformServices.OpenedUris.Last().AbsoluteUri;

        /// <summary>Signs in and waits for the start-up load (the companies among it).</summary>
        static void SignedIn()
        {
            SignIn("alex");
            // The lambda returns 0 only to give Await a result. What matters is that the
            // ApiDataLoader queue has drained, so the companies are loaded before any menu is
            // used.
            Await(async () => { await Get<SolriTra.Mobile.Framework.ApiDataLoader>().WaitOnCurrentQueue(); return 0; });
        }

        static T Tab<T>() where T : Page
        {
            // The cast throws unless the page on screen sits inside a TabbedPage, so call this
            // only from a tabbed screen.
            var tabs = (TabbedPage)Shown.Parent;
            // Selects the first child of type T; First throws if the tabs hold no such page.
            Run(() => tabs.CurrentPage = tabs.Children.OfType<T>().First());
            return Show<T>();
        }

        static List<List<object>> Groups(Page page)
        {
            var list = Tree(page).OfType<ListView>().First();
            var source = list.ItemsSource ?? new object[0];
            // With grouping on, each item of the source is itself a group; otherwise the whole
            // source is wrapped as a single group. Callers therefore always get a list of lists:
            // ungrouped [a, b] becomes [[a, b]], and a null ItemsSource becomes one empty group.
            return (list.IsGroupingEnabled ? source.Cast<IEnumerable>() : new[] { source }).Select(g => g.Cast<object>().ToList()).ToList();
        }

        /// <summary>
        /// Tries three row types in turn. Any other row yields null, which string.Join writes as an
        /// empty entry.
        /// </summary>
        static string Name(object row) => (row as IconCellViewModel)?.Title ?? (row as Topic)?.Title ?? (row as CompanyTitleCellViewModel)?.Name;
        /// <summary>
        /// Flattens the groups in order, so both group order and row order affect the result.
        /// </summary>
        static string Names(Page page) => string.Join(", ", Groups(page).SelectMany(g => g).Select(Name));

        /// <summary>Taps the first row of the list on screen that match accepts, as a finger does.</summary>
        static void TapRow(Func<object, bool> match)
        {
            var list = Tree(Shown).OfType<ListView>().First();
            var groups = Groups(Shown);
            // g is the first group holding a match and i is the row's index inside it. If nothing
            // matches, FindIndex returns -1 and groups[-1] throws.
            int g = groups.FindIndex(x => x.Any(match)), i = groups[g].FindIndex(x => match(x));
            // A grouped list takes the (group, row) pair; an ungrouped list takes only the row
            // index.
            Run(() => { if (list.IsGroupingEnabled) list.NotifyRowTapped(g, i); else list.NotifyRowTapped(i, null); });
        }

        static void TapRow(string name) => TapRow(row => Name(row) == name);

        /// <summary>The exhibitors tab after a pull to refresh.</summary>
        static ExhibitorsTabPageViewModel Exhibitors()
        {
            SignedIn();
            Menu("Sponsors & Exhibitors");
            Tab<ExhibitorsTabPage>();
            var vm = ViewModel<ExhibitorsTabPageViewModel>();
            // Keeps the current task so the wait below passes only on the task the refresh
            // creates, not on the old, already completed one.
            var before = vm.GroupedCompanies;
            Run(vm.RefreshListData);
            Wait(() => vm.GroupedCompanies != before && vm.GroupedCompanies.IsCompleted, "exhibitors");
            return vm;
        }

        static CompanyDetailPageViewModel Company(string name)
        {
            Exhibitors();
            TapRow(name);
            var vm = ViewModel<CompanyDetailPageViewModel>();
            Wait(() => vm.DataSource.IsCompleted, "company details");
            return vm;
        }

        /// <summary>
        /// Joins each section key's Title. The first section's title is empty, which is why the
        /// expected strings begin with ", ".
        /// </summary>
        static string Sections(CompanyDetailPageViewModel vm) => string.Join(", ", vm.DataSource.Result.Select(g => g.Key.Title));

        static TabbedPage Search(string text)
        {
            Exhibitors();
            Tap("Search");
            var bar = Tree(Show<ExhibitorsSearchTabPage>()).OfType<SearchBar>().First();
            Run(() => bar.Text = text);
            // Setting Text alone does not submit. This raises the search-button press that the
            // keyboard's search key would raise.
            Run(() => ((ISearchBarController)bar).OnSearchButtonPressed());
            // Returns the TabbedPage that holds every search result tab.
            return (TabbedPage)Shown.Parent;
        }

        [Fact]
        public void J27_TheExhibitorsListIsSortedByNameAndFilteredByLevel()
        {
            var vm = Exhibitors();
            Assert.Equal(All, Names(Shown));
            // Companies are grouped by first letter, so there is one key for each of the four
            // names.
            Assert.Equal(new[] { "G", "H", "S", "V" }, vm.GroupedCompanies.Result.Select(g => g.Key));
            // Group 1 is "H", and its first row is HelioWorks, whose subtitle is its booth.
            Assert.Equal("Booth 101", vm.GroupedCompanies.Result[1][0].Subtitle);
            OpenFilters();
            ToggleFilter("Gold");
            Tap("Done");
            // Done returns to the exhibitors tab. HelioWorks is the only Gold company, as J29
            // shows.
            Wait(() => Names(Show<ExhibitorsTabPage>()) == "HelioWorks", "the Gold exhibitors");
            Tap("Reset");
            Wait(() => Names(Shown) == All, "every exhibitor");
        }

        [Fact]
        public void J28_TheSponsorsTabListsEveryCompanyBesideTheExhibitorsTab()
        {
            SignedIn();
            Menu("Sponsors & Exhibitors");
            var tabs = (TabbedPage)Shown.Parent;
            // Sponsors is the first tab and exhibitors the second.
            Assert.Equal(new[] { typeof(SponsorsTabPage), typeof(ExhibitorsTabPage) }, tabs.Children.Select(c => c.GetType()));
            var vm = ViewModel<SponsorsTabPageViewModel>();
            Wait(() => vm.GroupedCompanies.IsCompleted, "sponsors");
            Assert.Equal(All, Names(Shown));
        }

        [Fact]
        public void J29_AnExhibitorsDetailsShowItsCompanyAndItsLinksOpen()
        {
            var vm = Company("HelioWorks");
            Assert.Equal(", LOCATION, DESCRIPTION, CONTACT, RESOURCES, GOLD, UTILITIES", Sections(vm)); // one section for each of its categories
            var title = (CompanyTitleCellViewModel)vm.DataSource.Result[0][0];
            // The logo is an absolute URL built on the server's base URL.
            Assert.Equal(new[] { "HelioWorks", "Gold", Server.BaseUrl + "/files/helioworks.png" }, new[] { title.Name, title.Level, title.Logo });
            Assert.Equal("Booth 101", Name(vm.DataSource.Result[1][0]));
            var opened = new List<string>();
            // Taps each contact row in turn and records the URI the app opened for it.
            foreach (var row in new[] { "http://helioworks.example", "hello@helioworks.example", "+1 617 555 0101", "12 Sunny Way", "HelioWorks product sheet" })
            {
                TapRow(row);
                opened.Add(Uri);
            }
            Assert.Equal(new[] { "http://helioworks.example/", "mailto:hello@helioworks.example", "tel://16175550101/", "geo:0,0?q=12%20Sunny%20Way%20Suite%204%20MA",
                Server.BaseUrl + "/files/helioworks-sheet.pdf" }, opened);
        }

        [Fact]
        public void J30_TheBoothCellOpensTheExpoMapWithTheBoothMarked()
        {
            Company("HelioWorks");
            TapRow("Booth 101");
            var vm = ViewModel<ExpoPageViewModel>();
            Wait(() => vm.ShowPopup, "the booth's popup");
            Assert.Equal(new[] { "Exhibit Hall A", Server.BaseUrl + "/files/expo-hall-a.png", "HelioWorks" }, new[] { vm.Title, vm.MapSource, vm.SelectedCompany.Name });
            // Rectangle takes x, y, width, height: the booth is 80 by 50 at (40, 60).
            Assert.Equal(new Rectangle(40, 60, 80, 50), vm.CompanyLocations.Result.First(b => b.Company.Name == "HelioWorks").BoothCoordinates);
            Assert.Contains(Tree(Shown).OfType<Label>(), l => l.Text == "HelioWorks");
        }

        [Fact]
        public void WithNoFilterTitledExhibitorLevelACompanysDetailsShowItWithoutALevel()
        {
            SignedIn();
            // Single throws unless there is exactly one exhibitor catalog and exactly one filter
            // with that name. The configuration object is changed in place.
            var level = Get<IModelState<Configuration>>().Current.Modules.ExhibitorCatalog.Single().Values.CategoryFilters.Single(f => f.Name == "Exhibitor Level");
            level.Name = "Sponsorship"; // a conference that titles the filter otherwise
            // The finally block restores the filter name even if an assertion fails, so later code
            // sees the usual configuration.
            try
            {
                var title = (CompanyTitleCellViewModel)Company("HelioWorks").DataSource.Result[0][0];
                // Without a filter called "Exhibitor Level", Level is an empty string, not null.
                Assert.Equal(("HelioWorks", ""), (title.Name, title.Level));
            }
            finally { level.Name = "Exhibitor Level"; }
        }

        [Fact]
        public void ACompanyWithoutBoothCoordinatesHasNoLocation()
        {
            var vm = Company("Voltaic Press");
            // With no booth coordinates there is no LOCATION section, and Voltaic Press is also
            // missing from J31's booths.
            Assert.Equal(", DESCRIPTION", Sections(vm));
        }

        [Fact]
        public void J31_PlacesShowsTheExpoMapAndATappedBoothOpensItsCompany()
        {
            SignedIn();
            Menu("Places");
            Assert.Equal(new[] { "Exhibit Hall A", "Venue", "City" }, ((TabbedPage)Shown.Parent).Children.Select(c => c.Title));
            var vm = ViewModel<ExpoPageViewModel>();
            Wait(() => vm.CompanyLocations.IsCompleted, "booths");
            // A company can have several booths, hence Distinct; OrderBy makes the comparison
            // independent of load order.
            Assert.Equal(new[] { "GridCo", "HelioWorks", "Sunforge Labs" }, vm.CompanyLocations.Result.Select(b => b.Company.Name).Distinct().OrderBy(n => n));
            // Each booth is a BoxView whose BindingContext is a CompanyBooth; the cast throws for
            // a BoxView bound to anything else.
            var booth = Tree(Shown).OfType<BoxView>().First(b => ((CompanyBooth)b.BindingContext).Company.Name == "Sunforge Labs");
            // SendTapped raises the recognizer's Tapped event, as a finger on the booth would.
            Run(() => ((TapGestureRecognizer)booth.GestureRecognizers[0]).SendTapped(booth));
            Assert.Equal("Sunforge Labs", vm.SelectedCompany.Name);
            Tap("Details");
            var company = ViewModel<CompanyDetailPageViewModel>();
            Wait(() => company.DataSource.IsCompleted, "company details");
            Assert.Equal("Sunforge Labs", Name(company.DataSource.Result[0][0]));
        }

        [Fact]
        public void J32_TheVenuesListOpensAVenuesDetails()
        {
            SignedIn();
            Menu("Places");
            Tab<VenuePage>();
            Assert.Equal("Harbor Convention Center", Names(Shown));
            TapRow("Harbor Convention Center");
            var labels = Tree(Show<VenueDetailsPage>()).OfType<Label>().Select(l => l.Text);
            Assert.Equal(new[] { "Harbor Convention Center", "415 Summer St, Boston, MA 02210", "+1 617 555 0199", "http://harborcc.example", "events@harborcc.example", "Main venue", "Level 1" }, labels);
        }

        [Fact]
        public void J33_NearbyPlacesOfThePrimaryVenueOpenTheirMapLinks()
        {
            SignedIn();
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device whose decimal separator is a comma
            // Only the Places load runs under the German culture. The finally block restores the
            // old culture even if navigation throws.
            try { Menu("Places"); }
            finally { CultureInfo.CurrentCulture = culture; }
            Tab<CityPage>();
            Assert.Equal("Hotels, Restaurants, ATMs, Attractions, Coffee, Bars, Banks, Museums, Hospitals, Parking", Names(Shown));
            TapRow("Coffee");
            // The coordinates keep dots even though the culture was de-DE, and the query's spaces
            // become '+'.
            Assert.Equal("geo:42.3456,-71.045?q=Coffee+shops", Uri);
        }

        [Fact]
        public void J34_OneSearchFillsEveryTabAndAResultOpensItsDetails()
        {
            // "su" matches exactly one item in each of the four tabs.
            var tabs = Search("su");
            var expected = new[] { "Sam Rivera", "Sunforge Labs", "Closing Panel: Storing the Sun", "Harbor Convention Center" };
            Assert.Equal(new[] { "Attendees", "Exhibitors", "Sessions", "Places" }, tabs.Children.Select(c => c.Title));
            // Polls each tab in order until its names equal the expected entry at the same index;
            // the last argument labels the wait.
            for (var i = 0; i < 4; i++) Wait(() => Names(tabs.Children[i]) == expected[i], expected[i]);
            TapRow("Sunforge Labs");
            var company = ViewModel<CompanyDetailPageViewModel>();
            Wait(() => company.DataSource.IsCompleted, "company details");
            Assert.Equal("Sunforge Labs", Name(company.DataSource.Result[0][0]));
            // The result is pushed rather than shown modally, so the modal stack stays empty.
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
            // Searches again from scratch, because the company page has replaced the search
            // screen.
            Search("su");
            Wait(() => Names(Tab<PlacesSearchTabPage>()) == "Harbor Convention Center", "places");
            TapRow("Harbor Convention Center");
            Assert.Equal("Harbor Convention Center", Show<VenueDetailsPage>().Title);
        }

        [Fact]
        public void ASessionSearchKeepsItsResultsWhenTheNextPageCannotBeLoaded()
        {
            var sessions = Search("su").Children.OfType<ScheduleSearchTabPage>().Single();
            var vm = (ScheduleSearchTabPageViewModel)sessions.BindingContext;
            Wait(() => Names(sessions) == "Closing Panel: Storing the Sun", "the sessions");
            var list = Tree(sessions).OfType<ProgressiveLoadListView>().Single();
            // Keeps the first page's task so the wait can tell when a new next-page task has been
            // assigned.
            var loaded = vm.ItemsSource.Task;
            // Triggers the next-page load inside ServerRefuses. Afterwards the first page's row
            // must still be listed and NoResults must stay false.
            ServerRefuses(() =>
            {
                Run(() => list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(0)[0])); // scrolled to the end
                Wait(() => vm.ItemsSource.Task != loaded && vm.ItemsSource.IsCompleted, "the next page");
            });
            Assert.Equal("Closing Panel: Storing the Sun", Names(sessions));
            Assert.False(vm.NoResults);
        }

        [Fact]
        public void ASearchWithoutMatchesShowsNoResultsInEveryTab()
        {
            var tabs = Search("zzz");
            foreach (var tab in tabs.Children)
            {
                // Each search tab's BindingContext must be a BaseSearchTabViewModel, or the cast
                // throws.
                Wait(() => ((BaseSearchTabViewModel)tab.BindingContext).NoResults, tab.Title + " no results");
                Assert.Contains(Tree(tab).OfType<Label>(), l => l.Text == "No results found.");
                // An empty list gives "" from Names, whether it holds one empty group or none.
                Assert.Equal("", Names(tab));
            }
        }
    }
}
