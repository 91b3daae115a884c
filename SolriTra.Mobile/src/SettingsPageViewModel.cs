/*
 * Drives a settings screen: it confirms and performs log-out, opens support pages and a support
 * email, and reacts to settings switches through the messenger. Toggle messages registered in the
 * constructor reach HandleSettingsToggledMessage, which asks a mediator or native service for the
 * resulting state, writes it back to the switch's view model, stores the push preference and then
 * calls the message's callback. SynchronizedMessage is a separate one-shot signal built on a
 * TaskCompletionSource: callers await Wait until other code calls Complete.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SettingsPageViewModel : BaseViewModel
    {
        readonly AttendeeMediator AttendeeMediator;
        readonly ConfigurationMediator ConfigurationMediator;
        public SettingsPageViewModel(ViewModelCommonServices services, AttendeeMediator attendeeMediator, ConfigurationMediator configurationMediator) : base(services)
        {
            AttendeeMediator = attendeeMediator;
            ConfigurationMediator = configurationMediator;

            // Registration uses the default messenger with this instance as recipient, so toggle
            // messages arrive from the moment the view model is constructed.
            Messenger.Default.Register<SettingsToggledMessage>(this, HandleSettingsToggledMessage);
            
        }

        RelayCommand<WebViewItem> navigateToAppSupportSection;
        public RelayCommand<WebViewItem> NavigateToAppSupportSection
        {
            get
            {
                return navigateToAppSupportSection ?? (navigateToAppSupportSection = new RelayCommand<WebViewItem>(webViewItem =>
                {
                    NavigationService.NavigateTo("WebViewPage", webViewItem);
                }));
            }
        }

        RelayCommand helpCommand;
        public RelayCommand HelpCommand
        {
            get
            {
                return helpCommand ?? (helpCommand = new RelayCommand(() => SendSupportEmail()));
            }
        }

        RelayCommand logOutCommand;
        public RelayCommand LogOutCommand
        {
            get
            {
                // Only a "Yes" answer deletes the stored authentication, and that deletion is
                // awaited before moving to the welcome page.
                return logOutCommand ?? (logOutCommand = new RelayCommand(async () =>
                {
                    var logOut = await DialogService.ShowMessage("Are you sure you want to log out?", "Log Out", "Yes", "No");
                    if (logOut)
                    {
                        await ConfigurationMediator.DeleteAuthentication();
                        await NavigationService.NavigateTo("WelcomePage");
                    }
                    
                }));
            }
        }

        /// <summary>
        /// Being async void, callers cannot await this or observe its exceptions, so all errors are
        /// caught here. The switch's final IsToggled comes from the service's return value rather
        /// than straight from message.Value.
        /// </summary>
        public async void HandleSettingsToggledMessage(SettingsToggledMessage message)
        {
            try
            {
                var settingsSwitchCellViewModel = message.SettingsCellViewModel as SettingsSwitchCellViewModel;
                if (settingsSwitchCellViewModel != null)
                {
                    switch (settingsSwitchCellViewModel.SettingsKey)
                    {
                        case "OptIn":
                            settingsSwitchCellViewModel.IsToggled = await AttendeeMediator.ToggleOptIn(message.Value);
                            break;
                        case "PushNotificationsEnabled":
                            // The current state is captured before the native call so that, when
                            // no native service is registered, the switch keeps it instead of
                            // taking message.Value.
                            var toggled = settingsSwitchCellViewModel.IsToggled;
                            var nativeService = DependencyService.Get<INativeServices>();
                            if (nativeService != null)
                            {
                                settingsSwitchCellViewModel.IsToggled = nativeService.TogglePushNotifications(message.Value);
                            }
                            else
                            {
                                settingsSwitchCellViewModel.IsToggled = toggled;
                            }
                            // The state is stored, so the next start keeps the user's choice.
                            var settings = SimpleIoc.Default.GetInstance<ISettings>();
                            settings.PushNotificationsEnabled = settingsSwitchCellViewModel.IsToggled;
                            await settings.SaveSettingsAsync();
                            break;
                    }
                }
                // The callback runs after the switch state is settled, whatever key was toggled,
                // and after an exception too, so the switch is enabled again.
                message.CallBack();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                message.CallBack();
            }
        }

        public void SendSupportEmail()
        {
            
            if (Device.OS == TargetPlatform.iOS)
            {
                var mailer = DependencyService.Get<ISendMailService>();
                // With no mail service registered on iOS, the method returns without telling the
                // user.
                if (mailer == null)
                {
                    return;
                }
                mailer.ComposeMail(new[] 
                {
                    "support@conference-app.example"
                }, "Conference App Support", "");
            }
            else
            {
                
                // Other platforms open a mailto link from ContentStrings and leave composing to
                // the system mail handler.
                Device.OpenUri(new Uri(ContentStrings.MailToLink));
            }
        }
    }

    /*
     * Purpose
     *      - Synchronization state that can be used to await the processing of an asynchronous, queued action.
    */ 
    public class SynchronizedMessage
    {
        /// <summary>
        /// One per message, completed at most once.
        /// </summary>
        readonly TaskCompletionSource<bool> CompletionSource;
        public enum SynchronizationType { Online, Offline }
        public SynchronizationType UpdateType { get; set; }
        public SynchronizedMessage()
        {
            CompletionSource = new TaskCompletionSource<bool>();
        }
        /// <summary>
        /// Returns at once if Complete has already run, otherwise suspends until it does; it never
        /// finishes if Complete is never called.
        /// </summary>
        public async Task Wait()
        {
            await CompletionSource.Task;
        }

        public void Complete()
        {
            // TrySetResult makes a second Complete a no-op instead of throwing.
            CompletionSource.TrySetResult(true);
        }
    }
}
