/*
 * Checks the signed-in home screen, covering the web content pages, the program dates and counts,
 * the social link, the latest messages and announcement, and every side-menu entry. It also checks
 * the home screen after one user signs out and another signs in. Each test restarts the app
 * through AppHarness against the shared ServerFixture.
 */
using System.Linq;
using SolriTra.Mobile;
using SolriTra.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    [Collection(ServerFixture.Collection)]
    public class HomeJobs
    {
        /// <summary>
        /// Runs once per test, because xUnit creates a new instance for each test.
        /// </summary>
        public HomeJobs(ServerFixture server) => StartApp(server);

        /// <summary>
        /// Null unless the page on screen is bound to a WebPageViewModel whose source is inline
        /// HTML. The privacy policy uses a URL source and is checked separately.
        /// </summary>
        static string Html => (Shown.BindingContext as WebPageViewModel)?.WebViewSource is HtmlWebViewSource s ? s.Html : null;

        [Fact]
        public void J3_EventInfoResourcesFaqAndPrivacyPolicyOpenTheWebPage()
        {
            SignIn("alex");
            // Pairs each home link with the heading its HTML must start with.
            foreach (var (link, heading) in new[] { ("Event Information", "<h2>SolLebEx 2015</h2>"), ("Resources", "<h2>Resources</h2>"), ("FAQs", "<h2>FAQs</h2>") })
            {
                Tap(link);
                // "== true" turns a null Html into false, so the wait keeps polling until the HTML
                // is set.
                Wait(() => Html?.StartsWith(heading) == true, link);
                Tap("Done");
                // After Done, MyConferencePage must be shown again before the next link is tapped.
                Show<MyConferencePage>();
            }
            SignOut();
            // The privacy policy is reached from the signed-out screen.
            Tap("Privacy Policy");
            Wait(() => (Shown.BindingContext as WebPageViewModel)?.WebViewSource is UrlWebViewSource u && u.Url.EndsWith("/files/privacy.html"), "privacy policy");
        }

        [Fact]
        public void J4_HomeShowsTheProgramDatesAndUpcomingCounts()
        {
            SignIn("alex");
            var scheduled = Await(() => Get<ScheduleMediator>().GetRegistrantSchedule()).Topics.Count; // all 2015 sessions start before now
            // The last text depends on the count: 3 gives "3 Upcoming Session(s)", and 0 gives "No
            // Upcoming Session(s)".
            var texts = new[] { "SolLebEx 2015", "March 3 - March 4", "Alex Morgan", "No Sessions Available", "No Agenda Item(s)", (scheduled > 0 ? scheduled + "" : "No") + " Upcoming Session(s)" };
            Wait(() => texts.All(Texts().Contains), "home texts");
        }

        [Fact]
        public void J5_SocialLinksOpenTheirUrls()
        {
            SignIn("alex");
            Tap("View All Social Links");
            Assert.Equal("https://conference.example/social", AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
        }

        [Fact]
        public void J6_HomeShowsTheLatestAnnouncementAndMessagesAndOpensAThread()
        {
            SignIn("alex");
            var messaging = Get<MessagingMediator>();
            Await(async () => { await messaging.FetchMessagesAndAnnouncementsFromAPI(); return 0; }); // AppHub's background loop
            // Takes up to the three latest messages, which home is expected to list.
            var latest = Await(() => messaging.GetLatestMessagesForDisplay(3));
            var unread = Await(() => messaging.GetUnreadMessagesCount());
            Wait(() => latest.All(m => Texts().Contains(m.Subject)) && Texts().Contains("Lunch today is served in Hall B.")
                && (unread == 0 || Texts().Contains(unread + " New Messages")), "latest messages, announcement and unread count");
            Tap(latest[0].Subject);
            Assert.Equal(latest[0].Id, Show<MessagesThreadPage>().Message.Id);
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack); // pushed onto the detail
            Assert.Equal("MessagesThreadPage", Get<INavigationService>().CurrentPageKey);
        }

        [Fact]
        public void AfterALogOutTheNextUsersHomeShowsOnlyTheirMessages()
        {
            var subjects = new[] { "Lunch moved", "Coffee?", "Welcome" };
            SignIn("alex");
            Wait(() => subjects.All(Texts().Contains), "alex's messages");
            SignOut();
            SignedIn("jo"); // jo has the announcements only
            // Filters the screen's texts down to the three subjects, keeping their on-screen
            // order; jo must not see alex's "Coffee?".
            Assert.Equal(new[] { "Lunch moved", "Welcome" }, Texts().Where(subjects.Contains));
        }

        [Fact]
        public void J7_TheSideMenuIsBuiltOnSignInAndOpensEachOfItsPages()
        {
            SignIn("alex");
            Assert.IsType<MainMasterDetailPage>(Application.Current.MainPage);
            var menu = (MainMenuViewModel)Application.Current.MainPage.BindingContext;
            // Opens every menu entry in turn. Both the navigation service and the menu's own
            // CurrentPageKey must report that entry's key.
            foreach (var item in menu.MenuItems)
            {
                Menu(item.Title);
                Wait(() => Get<INavigationService>().CurrentPageKey == item.NavigationKey, item.Title);
                Assert.Equal(item.NavigationKey, menu.CurrentPageKey);
            }
        }
    }
}
