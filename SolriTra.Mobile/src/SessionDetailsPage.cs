/*
 * Shows a session's details. The constructor loads the XAML, binds a SessionDetailsPageViewModel
 * and gives it the topic, then subscribes to AgendaToggleMessage so that the AgendaToggleIndicator
 * layout shows or hides with each message. InitializeComponent must run before the subscription,
 * because the handler uses the field it looks up by name.
 */
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.SessionDetailsPage.xaml", "SessionDetailsPage.xaml", typeof(SolriTra.Mobile.SessionDetailsPage))]

namespace SolriTra.Mobile
{
	public class SessionDetailsPage : ContentPage
	{
		private StackLayout AgendaToggleIndicator;

		public SessionDetailsPage(Topic topic)
		{
			InitializeComponent();

			var viewModel = ViewModelBinder.BindViewModel<SessionDetailsPageViewModel>(this, true);
			viewModel.SetTopic(topic);

			Title = "Session Details";

			Messenger.Default.Register<AgendaToggleMessage>(this, ToggleAgendaIndicator);
		}

		public SessionDetailsPage(RegistrantScheduleTopic topic) : this((Topic)topic)
		{
		}

		public void ToggleAgendaIndicator(AgendaToggleMessage message)
		{
			AgendaToggleIndicator.IsVisible = message.Show;
		}

		private void InitializeComponent()
		{
			this.LoadFromXaml(typeof(SessionDetailsPage));
			AgendaToggleIndicator = this.FindByName<StackLayout>("AgendaToggleIndicator");
		}
	}
}
