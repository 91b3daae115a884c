/*
 * Loads every configured page through the app's navigation service while signed in. For each one
 * it checks that the page type is shown, that its binding context has the expected view-model type
 * and that its XAML-named fields are set. For tabbed pages it checks every tab the same way. Page
 * parameters are built from seeded data read through the mediators, with retries while that data
 * still loads in the background. Two more tests cover navigation while signed out and a navigation
 * service given a plain page instead of a master-detail page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SolriTra.Mobile;
using SolriTra.Mobile.Views;
using Xamarin.Forms;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.UI
{
    /// <summary>Each page App.cs configures, reached through the app's NavigationService signed in as alex: its XAML loaded, its view model bound, and so its tabs.</summary>
    [Collection(ServerFixture.Collection)]
    public class PageLoadTests
    {
        /// <summary>
        /// A new instance per test restarts the app, so each theory case starts from the same
        /// state.
        /// </summary>
        public PageLoadTests(ServerFixture server) => StartApp(server);

        /// <summary>
        /// One theory case: the navigation key, the page type, its view-model type and, for tabbed
        /// pages, the view-model types of its tabs in order.
        /// </summary>
        static object[] Row(string key, Type page, Type vm, params Type[] tabs) => new object[] { key, page, vm, tabs };

        // Left out: EvaluationsFormPage, EvaluationsDetailPage (EvaluationJobsTests J36, J37) and AttributeListPage (ScheduleJobsTests J15) take view models their callers build.
        public static IEnumerable<object[]> Keys => new[]
        {
            Row("MyConferencePage", typeof(MyConferencePage), typeof(MyConferencePageViewModel)),
            Row("SchedulePage", typeof(SchedulePage), typeof(SchedulePageViewModel), typeof(SessionCatalogPageViewModel), typeof(AgendaCatalogPageViewModel)),
            Row("EvaluationsPage", typeof(EvaluationsTabbedPage), typeof(EvaluationsTabbedPageViewModel), typeof(EvaluationsPendingTabPageViewModel), typeof(EvaluationsCompletedTabPageViewModel)),
            Row("MyCalendarPage", typeof(MyCalendarPage), typeof(CalendarPageViewModel), typeof(CalendarTabPageViewModel), typeof(CalendarTabPageViewModel)),
            Row("PeoplePage", typeof(AttendeesPage), typeof(AttendeesPageViewModel)),
            Row("MyDocuments", typeof(MyDocuments), typeof(MyDocumentsPageViewModel)),
            Row("PlacesPage", typeof(PlacesPage), typeof(PlacesTabViewModel), typeof(ExpoPageViewModel), typeof(VenuePageViewModel), typeof(CityPageModel)),
            Row("SponsorsAndExhibitors", typeof(SponsorsAndExhibitorsTabbedPage), typeof(SponsorsTabPageViewModel), typeof(SponsorsTabPageViewModel), typeof(ExhibitorsTabPageViewModel)), // binds none: the navigation bar's, set to the shown tab's
            Row("MessagesPage", typeof(MessagesTabbedPage), typeof(MessagesTabbedPageViewModel), typeof(InboxPageViewModel)),
            Row("SettingsPage", typeof(SettingsPage), typeof(SettingsPageViewModel)),
            Row("SearchPage", typeof(SearchTabbedPage), typeof(SearchTabbedPageViewModel), typeof(AttendeesSearchTabPageViewModel), typeof(ExhibitorsSearchTabPageViewModel), typeof(ScheduleSearchTabPageViewModel), typeof(PlacesSearchTabPageViewModel)),
            Row("AttendeeDetailPage", typeof(AttendeeDetailsPage), typeof(AttendeeDetailPageViewModel)),
            Row("SessionDetailsPage", typeof(SessionDetailsPage), typeof(SessionDetailsPageViewModel)),
            Row("FilterPage", typeof(FilterPage), typeof(FilterPageViewModel)),
            Row("WebViewPage", typeof(WebViewPage), typeof(WebPageViewModel)),
            Row("CompanyDetails", typeof(CompanyDetailPage), typeof(CompanyDetailPageViewModel)),
            Row("VenueDetails", typeof(VenueDetailsPage), typeof(VenueDetailPageViewModel)),
            Row("ExpoPage", typeof(ExpoPage), typeof(ExpoPageViewModel)),
            Row("MessagesThreadPage", typeof(MessagesThreadPage), typeof(MessagesThreadPageViewModel)),
            Row("MessageComposePage", typeof(MessageComposePage), typeof(MessageComposePageViewModel)),
            Row("ExpandedDescriptionModalPage", typeof(ExpandedDescriptionModalPage), typeof(ExpandDescriptionModalPageViewModel)),
            Row("WelcomePage", typeof(WelcomePage), typeof(WelcomePageViewModel)),
        };

        /// <summary>Waits until get (a mediator read of seeded data, some of it loaded in the background) gives something.</summary>
        static T Seeded<T>(Func<Task<T>> get) where T : class
        {
            var x = Await(get);
            // The condition never holds, so Until only pauses before the next read. That gives up
            // to 61 reads before giving up.
            for (var i = 0; x == null && i < 60; i++) { Until(() => false, 0.5); x = Await(get); }
            // Fails the test with an assertion when the data never arrived, instead of passing
            // null on to navigation.
            return Assert.IsAssignableFrom<T>(x);
        }

        static object Parameter(string key)
        {
            Topic Topic(string code) => Seeded(async () => (await Get<ProgramMediator>().GetAllTopics()).FirstOrDefault(t => t.Code == code));
            Company Company() => Seeded(async () => (await Get<SponsorExhibitorsMediator>().GetAllCompanies()).FirstOrDefault(c => c.Name == "HelioWorks"));
            // The registrant key of the seeded attendee used for the attendee and compose pages.
            Attendee Sam() => Seeded(() => Get<AttendeeMediator>().GetAttendeeByKey(Guid.Parse("a1000000-0000-4000-8000-000000000002")));
            var messages = Get<MessagingMediator>();
            // Each key gets the parameter its page expects; pages that take none get null.
            return key switch
            {
                "AttendeeDetailPage" => Sam(),
                "SessionDetailsPage" => Topic("K1"),
                "ExpandedDescriptionModalPage" => Topic("W3").Description,
                "CompanyDetails" => Company().Id,
                "ExpoPage" => new MapParameter(Company(), new Point()),
                "VenueDetails" => Get<ProgramMediator>().GetPrimaryVenueItem(),
                "MessagesThreadPage" => Seeded(async () => { await messages.FetchMessagesAndAnnouncementsFromAPI(); return (await messages.GetMessageInbox()).FirstOrDefault(); }),
                "MessageComposePage" => Sam() is var sam ? new MessageData(null, SendToRegistrant.Create(sam.Name, sam.Key)) : null,
                "WebViewPage" => WebViewItem.GetWebViewItemForHtmlContentType("APP_FAQs"),
                "FilterPage" => FilterTypes.Attendees,
                "SearchPage" => SearchPageType.Sessions,
                _ => null
            };
        }

        /// <summary>The page of type on screen, or the page holding the tab on screen.</summary>
        static Page Find(Type type)
        {
            // Walks up from the shown page, so a tabbed container is found even when one of its
            // tabs is what is on screen.
            for (Element e = Shown; e != null; e = e.Parent) if (e.GetType() == type) return (Page)e;
            return null;
        }

        /// <summary>The page's view model, its content and every element field its XAML fills.</summary>
        static void Check(Page page, Type vm)
        {
            // The view-model type must match exactly; a subclass fails.
            Assert.Equal(vm, page.BindingContext?.GetType());
            if (page is ContentPage content) Assert.NotNull(content.Content);
            // The private instance fields declared on the page type itself that hold Elements are
            // the named XAML elements. Each must be set once the XAML has loaded.
            foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => typeof(Element).IsAssignableFrom(f.FieldType)))
                Assert.True(field.GetValue(page) != null, $"{page.GetType().Name}.{field.Name} not loaded");
        }

        [Theory, MemberData(nameof(Keys))]
        public void NavigationLoadsThePageWithItsViewModel(string key, Type page, Type vm, Type[] tabs)
        {
            SignIn("alex");
            var navigation = Get<INavigationService>();
            var parameter = Parameter(key);
            // A page of this type may already be on screen; the wait below needs a different
            // instance so it does not pass on the old one.
            var before = Find(page);
            Await(async () => { await navigation.NavigateTo(key, parameter); return 0; });
            Wait(() => navigation.CurrentPageKey == key && Find(page) is Page p && p != before, key);
            var shown = Find(page);
            Check(shown, vm);
            if (shown is MultiPage<Page> multi)
            {
                // Tabs may be added after the page appears, so the test waits for the expected
                // count before pairing tabs with types.
                Wait(() => multi.Children.Count == tabs.Length, $"{tabs.Length} tabs of {key}");
                foreach (var (tab, type) in multi.Children.Zip(tabs)) Check(tab, type);
            }
            // Navigating to the welcome page leaves the app signed out, so the test signs in again
            // to end in the same state as the other cases.
            if (key == "WelcomePage") SignIn("alex");
        }

        [Fact]
        public void SignedOutAPageThatIsPushedOnTheDetailOpensAsAModalAndGoesBack()
        {
            SignIn("alex");
            // The parameter is built while signed in, since the seeded topics are read through the
            // mediators.
            var topic = Parameter("SessionDetailsPage");
            SignOut();
            var navigation = Get<INavigationService>();
            Await(async () => { await navigation.NavigateTo("SessionDetailsPage", topic); return 0; });
            Check(Show<SessionDetailsPage>(), typeof(SessionDetailsPageViewModel));
            // Going back closes the modal and shows the welcome page again.
            Run(navigation.GoBack);
            Show<WelcomePage>();
        }

        [Fact]
        public void WithoutAMasterDetailPageItsPagesOpenAsModalsWithTheirParameter()
        {
            SignIn("alex");
            var topic = (Topic)Parameter("SessionDetailsPage");
            // A separate navigation service is configured with one key only, so the app's own
            // navigation is not touched.
            var navigation = new SolriTra.Mobile.Helpers.NavigationService();
            navigation.Configure("SessionDetailsPage", typeof(SessionDetailsPage), SolriTra.Mobile.Helpers.NavigationStyle.MasterDetailPage);
            var root = new ContentPage();
            // Given a plain page's navigation, there is no master-detail page to push onto.
            navigation.Initialize(root.Navigation);
            Await(async () => { await navigation.NavigateTo("SessionDetailsPage", topic); return 0; });
            // The page is opened as the only modal, wrapped in a NavigationPage whose current page
            // holds the details view model.
            var vm = (SessionDetailsPageViewModel)((NavigationPage)root.Navigation.ModalStack.Single()).CurrentPage.BindingContext;
            Wait(() => vm.DataSource?.IsCompleted == true, "session details");
            Assert.Equal(topic.Title, ((SessionDetailsTitleCellViewModel)vm.DataSource.Result[0][0]).SessionTitle);
        }
    }
}
