using Albevo.Mobile.Bindables;
using Punchclock;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public partial class MessagesThreadPage: ContentPage
	{
		#region Fields

		#endregion

		#region Constructors

		public MessagesThreadPage(Message message)
		{
			InitializeComponent();

			// Create the View Model and pass the message in
			Message = message;
			// BindViewModel is expected to set this page's BindingContext, which
			// HandleMessageSentNotification later casts back to the view model. A new one per page:
			// it keeps the signed-in registrant's key to tell their messages from the others'.
			var vm = ViewModelBinder.BindViewModel<MessagesThreadPageViewModel>(this, true);
			vm.SetMessage(Message);

			// Any sent message reloads this thread from the stored root message, whether or not it
			// belongs to this thread.
			Messenger.Default.Register<MessageSentNotification>(this, HandleMessageSentNotification);

		}

		#endregion

		#region Properties

		public Message Message { get; set; }

		#endregion

		#region Methods

		void HandleMessageSentNotification(MessageSentNotification msg)
		{
			var vm = BindingContext as MessagesThreadPageViewModel;
			vm.SetMessage(Message);

		}

		#endregion
	}
}
