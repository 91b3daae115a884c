/*
 * Code-behind for the conference landing page: it binds its view model, scrolls to the
 * notification area whenever a MyConferenceScrollToMessage arrives, and sizes the landing screen
 * to the display each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public partial class MyConferencePage : ContentPage
	{
		public MyConferencePage()
		{
			InitializeComponent();
			ViewModelBinder.BindViewModel<MyConferencePageViewModel>(this, true);
			Messenger.Default.Register<MyConferenceScrollToMessage>(this, ScrollDown);
		}

		public MyConferencePageViewModel MyConferencePageViewModel
		{
			get
			{
				return BindingContext as MyConferencePageViewModel;
			}
		}

		public async void ScrollDown(MyConferenceScrollToMessage message)
		{
			if (!this.IsFocused)
			{
				// When the page lacks focus, the scroll waits 200 ms before running.
				await Task.Delay(200);
			}
			await ScrollControl.ScrollToAsync(0, NotificationView.Y, true);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if(Device.OS == TargetPlatform.Android)
			{
				// On Android the height is ScreenHeight divided by Density, e.g. 1920 / 3 = 640;
				// other platforms use ScreenHeight unchanged.
				LandingScreen.HeightRequest = App.ScreenHeight / App.Density;
			}
			else
			{
				LandingScreen.HeightRequest = App.ScreenHeight;
			}
			NewMessageIndicator.Padding = new Thickness(0, 0, 0, 80);
			NewMessageIndicator.VerticalOptions = LayoutOptions.EndAndExpand;
			// Asks for a fresh layout so the new height, padding and placement take effect.
			UpdateChildrenLayout();
		}
	}
}
