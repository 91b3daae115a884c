/*
 * Runs the welcome screen's sign-in. On construction it reads any stored authentication and, if a
 * token exists, starts the login command automatically. GetAuthenticatedUser either uses the
 * stored token directly or asks the platform's IAuthenticate service to sign in. That service's
 * result comes back as an Authentication message to HandleAuthResult. The two methods meet through
 * the configurationLoadTask field: GetAuthenticatedUser creates it and waits on it through
 * DataLoad, and whichever side finishes authentication completes it. On success the view navigates
 * to the conference page and loads configuration; on an unauthorized error the stored token is
 * deleted and sign-in starts over.
 */
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace SolriTra.Mobile {
    public partial class WelcomePageViewModel : BasePageViewModel {

        private readonly ConfigurationMediator ConfigurationMediator;
        private RelayCommand<WebViewItem> webnavigateCommand;
        private string passwordReset;
        private AsyncRelayCommand<bool?> loginCommand;
        private RelayCommand<string> resetPasswordCommand;
        private string activityText;
        private WebViewItem privacyPolicy;
        private bool showSpinner;
        /// <summary>
        /// Pending result of the current sign-in. It is created before authentication starts and
        /// set to null after a result has been set on it.
        /// </summary>
        private TaskCompletionSource<Configuration> configurationLoadTask;


        public WelcomePageViewModel(ViewModelCommonServices services, ConfigurationMediator configMediator) : base ( services) {
            this.ConfigurationMediator = configMediator;

            ToolbarIcons.SearchIcon = "search.png";
            PrivacyPolicy = WebViewItem.GetWebViewItemForHtmlContentType("PrivacyPolicy", WebViewContentSource.Local);
            PasswordReset = "https://conference.example/secure/recoverpassword.aspx";


            LogView("WelcomePage");

            // Registered before checkLogin runs so that a sign-in result from the platform
            // authenticator reaches HandleAuthResult.
            Messenger.Default.Register<Authentication>(this, HandleAuthResult);
            // Not awaited, so the stored-token check finishes after the constructor has returned.
            checkLogin();
        }

        public RelayCommand<WebViewItem> WebNavigateCommand {
            get {
                // Created on first access and reused afterwards; LoginCommand and
                // ResetPasswordCommand follow the same pattern.
                return webnavigateCommand ??
                    (webnavigateCommand = new RelayCommand<WebViewItem>((webViewItem) => {
                        LogEvent("Login",
                            EventActions.Click,
                            EventLabels.NavigateTo + webViewItem.Source);
                        NavigationService.NavigateTo("WebViewPage", webViewItem);
                    }));
            }
        }


        public string PasswordReset {
            get { return passwordReset; }
            set { Set(() => PasswordReset, ref passwordReset, value); }
        }


        public AsyncRelayCommand<bool?> LoginCommand {
            get {
                return loginCommand ??
                    (loginCommand = new AsyncRelayCommand<bool?>(GetAuthenticatedUser));
            }
        }

        public RelayCommand<string> ResetPasswordCommand {
            get {
                return resetPasswordCommand ??
                    (resetPasswordCommand = new RelayCommand<string>((x) =>
                {
                    LogEvent("Login",
                        EventActions.Click,
                        EventLabels.ForgotPassword);
                    // new Uri throws UriFormatException for a string that is not an absolute URI,
                    // so the argument must be a full address like the one in PasswordReset.
                    Device.OpenUri(new Uri(x));
                }));
            }
        }

        public string ActivityText {
            get { return activityText; }
            set { Set(() => ActivityText, ref activityText, value); }
        }

        public WebViewItem PrivacyPolicy {
            get { return privacyPolicy; }
            set { Set(() => PrivacyPolicy, ref privacyPolicy, value); }
        }

        public NotifyTaskCompletion DataLoad { get; set; }

        public bool ShowSpinner {
            get { return showSpinner; }
            set { Set(() => ShowSpinner, ref showSpinner, value); }
        }

        public Authentication authenticationData { get; set; }


        private async void checkLogin()
        {
            authenticationData = await ConfigurationMediator.GetAuthentication();
            // A null authentication, a null token and an empty token all count as no stored login,
            // so nothing starts and the screen waits for a manual login.
            if (authenticationData != null && authenticationData.AccessToken != null && authenticationData.AccessToken != string.Empty)
            {
                // Passing true marks the login as automatic, which adds a short pause before
                // navigation in GetAuthenticatedUser.
                LoginCommand.Execute(true);
            }
        }

        /// <summary>
        /// Shows the spinner, creates the pending source, and either completes it from the stored
        /// token or leaves it for HandleAuthResult. It then waits on DataLoad and chooses
        /// navigation or an error dialog from the outcome.
        /// </summary>
        public async Task GetAuthenticatedUser(bool? automatic) {
            try {
                ShowSpinner = true;
                ActivityText = "Tiny robots are configuring your experience...";
                // Read again: a log out since start-up has deleted the token read then.
                authenticationData = await ConfigurationMediator.GetAuthentication();

                // Must exist before Authenticate is called, because HandleAuthResult completes
                // this source when the platform's result message arrives.
                configurationLoadTask = new TaskCompletionSource<Configuration>();
                DataLoad = new NotifyTaskCompletion(configurationLoadTask.Task);


                //Check if we have stored a valid token, and continue if so, otherwise login.
                if (authenticationData == null || string.IsNullOrEmpty(authenticationData.AccessToken)) {
                    IAuthenticate authenticator = DependencyService.Get<IAuthenticate>();
                    // The result is not taken from this call; success or failure arrives later as
                    // an Authentication message.
                    authenticator.Authenticate();
                }
                else {
                    // TrySetResult does not throw if the source already has a result, unlike
                    // SetResult.
                    this.configurationLoadTask.TrySetResult(await this.OnAuthenticationComplete());
                    this.configurationLoadTask = null;

                }

                // A failed sign-in ends this await with its error (see HandleAuthResult).
                await DataLoad.Task;

                if (DataLoad.IsSuccessfullyCompleted) {
                    LogEvent("Login",
                        EventActions.Click,
                        EventLabels.LoginSuccess);
                    if (automatic.HasValue && automatic.Value) {
                        // Example: checkLogin passes true, so there is a 250 ms pause before
                        // navigating; a null or false argument navigates at once.
                        await Task.Delay(250);
                    }
                    await NavigationService.NavigateTo("MyConferencePage");


                    // Starts only after navigation to the conference page has finished.
                    ConfigurationMediator.LoadConfiguration();
                }
                else {
                    ShowSpinner = false;
                    HandleException(DataLoad.Exception);
                    LogEvent("Login", 
                        EventActions.Click, 
                        EventLabels.LoginNotSuccess);
                    await DialogService.ShowMessage("Unable to get configuration data.", "Configuration Failed");
                }
            }
            catch (Exception ex) {
                SolriTraUnauthorizeException unathorizeException = ex as SolriTraUnauthorizeException;
                // Unauthorize Data, so kill user authorization and request new authorize
                if (unathorizeException != null) {
                    await ConfigurationMediator.DeleteAuthentication();
                    authenticationData = null;
                    // With the stored token deleted, the re-read at the top finds none, so this
                    // retry goes through the interactive Authenticate path.
                    await GetAuthenticatedUser(false);
                }
                else {
                    ShowSpinner = false;
                    HandleException(ex, true);
                }
            }
        }

        public async void HandleAuthResult(Authentication authResult) {
            //authResult can be valid, but be empty (no token);
            try {
                // A successful result is saved before the pending sign-in is completed, so a later
                // start finds it as the stored token.
                if (authResult.IsAuthenticated) {
                    LogEvent("Login",
                        EventActions.Click,
                        EventLabels.LoginSuccess);
                    await ConfigurationMediator.SaveAuthentication(authResult);

                    // Requires the source created by GetAuthenticatedUser; the configuration from
                    // OnAuthenticationComplete ends its wait, and the field is then cleared.
                    configurationLoadTask.TrySetResult(await this.OnAuthenticationComplete());
                    this.configurationLoadTask = null;

                    ShowSpinner = false;
                }
                else {
                    LogEvent("Login",
                        EventActions.Click,
                        EventLabels.LoginNotSuccess);
                    ShowSpinner = false;
                    // Fails the pending sign-in with the result's message, ending the wait in
                    // GetAuthenticatedUser; the null check skips this when no sign-in is pending.
                    configurationLoadTask?.TrySetException(new SolriTraFrameworkException(authResult.Message));
                }
            }
            catch (Exception ex) {
                // The waiting sign-in ends with the error and shows it (a refused token asks
                // again), so it is only logged here.
                HandleException(ex);
                ShowSpinner = false;
                configurationLoadTask?.TrySetException(ex);
            }
        }
    }
}
