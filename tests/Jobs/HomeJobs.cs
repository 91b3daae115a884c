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
        public HomeJobs(ServerFixture server) => StartApp(server);

        static string Html => (Shown.BindingContext as WebPageViewModel)?.WebViewSource is HtmlWebViewSource s ? s.Html : null;

        [Fact]
        public void J3_EventInfoResourcesFaqAndPrivacyPolicyOpenTheWebPage()
        {
            SignIn("alex");
            foreach (var (link, heading) in new[] { ("Event Information", "<h2>SolLebEx 2015</h2>"), ("Resources", "<h2>Resources</h2>"), ("FAQs", "<h2>FAQs</h2>") })
            {
                Tap(link);
                Wait(() => Html?.StartsWith(heading) == true, link);
                Tap("Done");
                Show<MyConferencePage>();
            }
            SignOut();
            Tap("Privacy Policy");
            Wait(() => (Shown.BindingContext as WebPageViewModel)?.WebViewSource is UrlWebViewSource u && u.Url.EndsWith("/files/privacy.html"), "privacy policy");
        }

        [Fact]
        public void J4_HomeShowsTheProgramDatesAndUpcomingCounts()
        {
            SignIn("alex");
            var home = ViewModel<MyConferencePageViewModel>();
            Wait(() => home.HappeningNowLoader.IsCompleted, "upcoming counts");
            Assert.Equal(new[] { "SolLebEx 2015", "March 3 - March 4", "Alex Morgan" }, new[] { home.Title, home.Dates, home.ProfileName });
            Assert.Equal(new[] { "No Sessions Available", "No Agenda Item(s)", "No Upcoming Session(s)" }, new[] { home.UpcomingEvents, home.UpcomingAgenda, home.UpcomingCalendar });
            Assert.Contains(Tree(Shown).OfType<Label>(), l => l.Text == "March 3 - March 4");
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
            Await(async () => { await Get<MessagingMediator>().FetchMessagesAndAnnouncementsFromAPI(); return 0; }); // AppHub's background loop
            Wait(() => Tree(Shown).OfType<Label>().Any(l => l.Text == "Lunch today is served in Hall B."), "latest announcement");
            var section = Get<NotificationsSectionViewModel>();
            Assert.Equal(new[] { "Lunch moved", "Coffee?", "Welcome" }, new[] { section.MessagesOneSubtitle, section.MessageTwoSubtitle, section.MessageThreeSubtitle });
            Assert.Equal("2 New Messages", section.NewMessagesText);
            Tap("Coffee?");
            Assert.Equal("Coffee?", Show<MessagesThreadPage>().Message.Subject);
            Assert.Equal("MessagesThreadPage", Get<INavigationService>().CurrentPageKey);
        }

        [Fact]
        public void J7_TheSideMenuOpensEachPageAndNavigationPagesPushOntoTheDetail()
        {
            SignIn("alex");
            Assert.IsType<MainMasterDetailPage>(Application.Current.MainPage);
            var menu = (MainMenuViewModel)Application.Current.MainPage.BindingContext;
            foreach (var item in menu.MenuItems)
            {
                Menu(item.Title);
                Wait(() => Get<INavigationService>().CurrentPageKey == item.NavigationKey, item.Title);
                Assert.Equal(item.NavigationKey, menu.CurrentPageKey);
            }
        }
    }
}
