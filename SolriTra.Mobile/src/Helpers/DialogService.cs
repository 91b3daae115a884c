/*
 * Implements the extended dialog service with Xamarin.Forms alerts and action sheets shown on the
 * application's current MainPage. Each method that takes a callback awaits the alert first and
 * runs the callback only after the alert is dismissed. The two-button variant also returns the
 * user's choice and passes it to its callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile.Helpers
{
	public class DialogService : IExtendedDialogService
	{
		public DialogService()
		{
		}
			
		/// <summary>
		/// Read on each call, so dialogs follow the root page after navigation swaps it, for
		/// example from the welcome page to the master-detail page.
		/// </summary>
		private Page DialogPage
		{
			get { return Application.Current.MainPage; }
		}
		
		public async Task ShowError (string message, string title, string buttonText, Action afterHideCallback)
		{
			await DialogPage.DisplayAlert(title, message, buttonText);

			if (afterHideCallback != null) {
				afterHideCallback ();
			}
		}

		public async Task ShowError (Exception error, string title, string buttonText, Action afterHideCallback)
		{
			await DialogPage.DisplayAlert(title, error.Message, buttonText);

			if (afterHideCallback != null) {
				afterHideCallback ();
			}
		}

		public async Task ShowMessage (string message, string title)
		{			
			await DialogPage.DisplayAlert(title, message, "OK");
		}

		public async Task ShowMessage (string message, string title, string buttonText, Action afterHideCallback)
		{
			await DialogPage.DisplayAlert(title, message, buttonText);

			if (afterHideCallback != null) {
				afterHideCallback ();
			}
		}

		public async Task<bool> ShowMessage (string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
		{
			// True when the confirm button was pressed, false for the cancel button.
			var confirmed = await DialogPage.DisplayAlert(title, message, buttonConfirmText, buttonCancelText);
				
			if (afterHideCallback != null) {	
				afterHideCallback (confirmed);
			}

			return confirmed;
		}

		public Task<bool> ShowMessage (string message, string title, string buttonConfirmText, string buttonCancelText)
		{
			// Delegates with a null callback, which the overload above skips.
			return ShowMessage (message, title, buttonConfirmText, buttonCancelText, null);
		}

		public Task ShowAlert (string title, string message, string cancel)
		{
			return DialogPage.DisplayAlert(title, message, cancel);
		}

	    /// <summary>
	    /// Same as the two-argument ShowMessage, with a fixed OK button.
	    /// </summary>
	    public async Task ShowMessageBox(string message, string title)
	    {
            await DialogPage.DisplayAlert(title, message, "OK");
	    }

	    public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
	    {
	        return DialogPage.DisplayActionSheet(title, cancel, destruction, buttons);
	    }
	}
}
