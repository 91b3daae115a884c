/*
 * Covers sign-in, start-up loading and log-out by driving the welcome page and the settings page,
 * then checking state stored through the app's mediators. Each test gets a freshly started app.
 * The helpers count how many times the sign-in activity was started and read the stored access
 * token. Together they show whether a restart asked again and whether a token was kept, replaced
 * or deleted.
 */
using System;
using System.Linq;
using Albevo.Mobile.Core;
using Android.Content;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Mobile;
using SolriTra.Mobile.Views;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>Sign-in, start-up load, home, side menu and log out (J1-J7, J42), from MainActivity's start against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class SignInJobs
    {
        public SignInJobs(ServerFixture server) => StartApp(server);

        /// <summary>
        /// Each sign-in prompt starts the authenticator activity once, so this count shows how
        /// often the app asked.
        /// </summary>
        static int SignInPages => ContextWrapper.StartedIntents.Count(i => i.Component == typeof(WebAuthenticatorActivity));
        /// <summary>
        /// The access token of the stored authentication; null when nothing is stored.
        /// </summary>
        static string Token => Await(() => Get<ConfigurationMediator>().GetAuthentication())?.AccessToken;

        [Fact]
        public void J1_SignInSavesTheTokenLoadsProgramAndScheduleAndOpensHome()
        {
            SignIn("sam");
            Assert.NotNull(Token);
            var db = Get<DatabaseMediator>();
            Assert.Equal("SolLebEx 2015", Await(() => db.FirstOrDefaultAsync<Program>()).Name);
            // The registrant's schedule is stored by sign-in as well, before home is shown.
            Assert.NotNull(Await(() => db.FirstOrDefaultAsync<RegistrantSchedule>()));
        }

        [Fact]
        public void AWrongPasswordShowsTheSignInErrorAndStaysOnWelcome()
        {
            // Signs out first, so the welcome page with its credential fields is on screen.
            SignOut();
            Credentials("sam", "wrong");
            Tap("Sign In");
            Assert.Equal("Wrong user name or password", Answer("Error", "OK"));
            Assert.IsType<WelcomePage>(Shown);
            Assert.Null(Token);
        }

        [Fact]
        public void AConfigurationThatCannotBeLoadedAfterSignInIsReportedAndSignInCanBeTriedAgain()
        {
            SignOut();
            Credentials("sam", "solar-sam");
            var server = Environment.GetEnvironmentVariable("SOLRITRA_SERVER");
            // A dedicated recipient lets exactly this handler be unregistered in the finally
            // block.
            var recipient = new object();
            // Once the sign-in page has answered, the configuration host is out of reach.
            Messenger.Default.Register<Authentication>(recipient, m => Environment.SetEnvironmentVariable("SOLRITRA_SERVER", "http://127.0.0.1:1"));
            try
            {
                Tap("Sign In");
                Assert.Equal(SolriTra.Mobile.Framework.ExceptionMessages.GenericErrorMessage, Answer("Error", "OK"));
            }
            finally
            {
                Messenger.Default.Unregister<Authentication>(recipient);
                // Restores the server address, so the sign-in that follows and later tests reach
                // the server again.
                Environment.SetEnvironmentVariable("SOLRITRA_SERVER", server);
            }
            // The spinner must be off after the failure, or the welcome page would stay unusable.
            Assert.False(ViewModel<WelcomePageViewModel>().ShowSpinner);
            SignIn("sam");
        }

        [Fact]
        public void AStoredTokenSignsInWithoutAsking()
        {
            SignIn("jo");
            var asked = SignInPages;
            Restart();
            Loaded();
            // No new sign-in activity started: the stored token was used on restart.
            Assert.Equal(asked, SignInPages);
        }

        [Fact]
        public void ARefusedTokenIsDeletedAndSignInAskedAgain()
        {
            SignIn("jo");
            // Stores a token the server refuses, as if an old one had expired.
            Await(async () => { await Get<ConfigurationMediator>().SaveAuthentication(new Authentication { AccessToken = "refused", IsAuthenticated = true }); return 0; });
            var asked = SignInPages;
            Restart();
            Loaded();
            // Exactly one more sign-in prompt: the refused token led to one new request.
            Assert.Equal(asked + 1, SignInPages);
            Assert.NotEqual("refused", Token);
        }

        [Fact]
        public void J2_ResetPasswordOpensItsUrl()
        {
            SignOut();
            Tap("Forgot Password?");
            Assert.Equal(ViewModel<WelcomePageViewModel>().PasswordReset, AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
        }

        [Fact]
        public void J42_LogOutAsksDeletesTheTokenAndSigningInAgainWorks()
        {
            SignIn("dana");
            Menu("Settings");
            Tap("Log Out");
            // Answering No must leave the registrant on Settings.
            Answer("Log Out", "No");
            Assert.IsType<SettingsPage>(Shown);
            Tap("Log Out");
            Answer("Log Out", "Yes");
            Show<WelcomePage>();
            Assert.Null(Token);
            // Signing in as a different registrant afterwards shows that registrant's profile, not
            // the previous one's.
            SignIn("alex");
            Assert.Equal("Alex Morgan", ViewModel<MyConferencePageViewModel>().ProfileName);
        }
    }
}
