/*
 * Builds the settings table in code once the page has a binding context. OnBindingContextChanged
 * adds an opt-in switch section, then a push notification switch section on platforms other than
 * iOS, then an app support section of four icon cells. Each cell gets its own cell view model, and
 * the switches are seeded from ISettings. Taps on the icon cells go through one handler, which
 * runs commands on the page's SettingsPageViewModel. Each run appends sections to the table root
 * without clearing it.
 */
using System;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;


namespace SolriTra.Mobile
{
	public partial class SettingsPage : ContentPage
	{
		const string OptInDisclaimer = "I agree to allow my profile information to be visible in the Connect directory. Note: you must have this box checked in order to be able to schedule or accept meetings.";

		public SettingsPage ()
		{
			InitializeComponent ();

			ViewModelBinder.BindViewModel<SettingsPageViewModel> (this,true);
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			// Resolved from the SimpleIoc container; its current values seed the switch states
			// below.
			var settings = SimpleIoc.Default.GetInstance<ISettings>();
		  	
			// Needed so that the 60-unit height HookupCells gives each icon cell takes effect.
			SettingsTableView.HasUnevenRows = true;

			TableSection networkingSection = new TableSection( "ATTENDEE NETWORKING");

				SettingsSwitchCell optInCell = new SettingsSwitchCell();
				var cellViewModel = ViewModelBinder.GetViewModel<SettingsSwitchCellViewModel>(true);
				// The key "OptIn" is the same key that Settings stores the opt-in flag under.
				cellViewModel.Init("OptIn", "Opt In",settings.OptIn, OptInDisclaimer);

				optInCell.BindingContext = cellViewModel;

			networkingSection.Add(optInCell);
			SettingsTableView.Root.Add(networkingSection);


			#pragma warning disable RECS0082
			// The push notification section is added only when the platform is not iOS.
			if (Device.OS != TargetPlatform.iOS) {
			#pragma warning restore RECS0082
				TableSection notificationsSection = new TableSection("PUSH NOTIFICATIONS");

					SettingsSwitchCell enablePushNotificationsCell = new SettingsSwitchCell();
					var pushNotificationsCellViewModel  = ViewModelBinder.GetViewModel<SettingsSwitchCellViewModel>(true);
					pushNotificationsCellViewModel.Init("PushNotificationsEnabled", "Push Notifications",settings.PushNotificationsEnabled);

					enablePushNotificationsCell.BindingContext = pushNotificationsCellViewModel;

				notificationsSection.Add(enablePushNotificationsCell);
				SettingsTableView.Root.Add(notificationsSection);
			}


			TableSection appSupportSection = new TableSection("APP SUPPORT");

				var eventInfoCell = new IconImageCell ();
			   	var resourcesCell = new IconImageCell ();
				var privacyCell = new IconImageCell ();
			    var helpCell = new IconImageCell ();

				// event info
				var iconCellViewModel = ViewModelBinder.GetViewModel<SettingsIconCellViewModel>(true);
				// Event Info, Resources and Help load as InternalFile content; only the privacy
				// policy uses Online.
				iconCellViewModel.Init("APP_EventInfo", "Event Info", "info_color_small", WebViewContentSource.InternalFile);
				eventInfoCell.BindingContext = iconCellViewModel;


				// resources
				iconCellViewModel = ViewModelBinder.GetViewModel<SettingsIconCellViewModel>(true);
				iconCellViewModel.Init("APP_Resources", "Resources", "resources", WebViewContentSource.InternalFile);
				resourcesCell.BindingContext = iconCellViewModel;

				// privacy

				iconCellViewModel = ViewModelBinder.GetViewModel<SettingsIconCellViewModel>(true);
				iconCellViewModel.Init("PrivacyPolicy", "Privacy Policy", "Privacy", WebViewContentSource.Online);
				privacyCell.BindingContext = iconCellViewModel;

				// help
				iconCellViewModel = ViewModelBinder.GetViewModel<SettingsIconCellViewModel>(true);
				iconCellViewModel.Init("Help", "Help", "Help",  WebViewContentSource.InternalFile);
				helpCell.BindingContext = iconCellViewModel;


				HookupCells (eventInfoCell,resourcesCell,privacyCell,helpCell);
				AddCellsToSection (appSupportSection, eventInfoCell, resourcesCell,privacyCell,helpCell);

			SettingsTableView.Root.Add(appSupportSection);
		}
        

		/// <summary>
		/// HookupCells wires this handler only to IconCells. If the cell's or the page's context is
		/// not the expected view model, the tap does nothing.
		/// </summary>
		void HandleAppSupportCellClicked (object sender, EventArgs e)
		{
			var cell = sender as IconCell;
			var iconCellViewModel = cell.BindingContext as SettingsIconCellViewModel;
			var viewModel = BindingContext as SettingsPageViewModel;

			if (iconCellViewModel != null && viewModel != null) {

				// "Help" runs HelpCommand; every other code passes the cell's WebViewItem to
				// NavigateToAppSupportSection.
				if (iconCellViewModel.HtmlContentCode == "Help") {

					viewModel.HelpCommand.Execute (null);
				}
				else
				{
					viewModel.NavigateToAppSupportSection.Execute(iconCellViewModel.WebViewItem);
				}

			}
		}

		void HookupCells (params IconCell[] cells)
		{
			foreach (var cell in cells) {

				cell.Height = 60;
				// Removing before adding keeps exactly one subscription per cell, even if
				// HookupCells runs again for the same cell.
				cell.Tapped -= HandleAppSupportCellClicked;
				cell.Tapped += HandleAppSupportCellClicked;	
			}
		}

		void AddCellsToSection (TableSection section, params IconCell[] cells)
		{
			foreach (var cell in cells) {
				section.Add (cell);
			}
		}
	}
}
