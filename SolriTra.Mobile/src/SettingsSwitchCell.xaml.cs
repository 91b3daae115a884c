/*
 * Switch cell that reports each toggle through a SettingsToggledMessage and blocks further toggles
 * until the receiver calls back.
 */
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class SettingsSwitchCell : ViewCell
	{
		public SettingsSwitchCell ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Subscribed on appearing and removed on disappearing, so an off-screen cell sends no
			// messages.
			SettingsSwitch.Toggled += SettingsSwitchToggled;
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();

			SettingsSwitch.Toggled -= SettingsSwitchToggled;
		}

		void SettingsSwitchToggled (object sender, ToggledEventArgs e)
		{
			ToggleActivityIndicator.IsVisible = true;
			ToggleActivityIndicator.IsRunning = true;
			SettingsSwitch.IsEnabled = false;

			// The callback hides the spinner and re-enables the switch. If no receiver calls it,
			// the switch stays disabled.
			Messenger.Default.Send<SettingsToggledMessage>(new SettingsToggledMessage{ Value = e.Value,SettingsCellViewModel = BindingContext as SettingsSwitchCellViewModel, CallBack = () => { ToggleActivityIndicator.IsVisible = false; ToggleActivityIndicator.IsRunning = false;	SettingsSwitch.IsEnabled = true; } });
		}
	}
}
