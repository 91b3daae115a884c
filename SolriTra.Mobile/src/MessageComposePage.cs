/*
 * Compose page that binds its view model on construction and passes it the stored Message each
 * time it appears. On Android the editor is unfocused when its Completed event fires, with the
 * handler attached on appear and detached on disappear. Leaving the page always broadcasts a
 * MessageSentNotification with Sent set to true.
 */
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public partial class MessageComposePage : ContentPage
	{
		public MessageComposePage (MessageData message)
		{
			InitializeComponent ();
			ViewModelBinder.BindViewModel<MessageComposePageViewModel> (this, useCleanupWrapper: true);
			Message = message;
		}

		public MessageData Message { get; set; }

		protected override void OnAppearing ()
		{
			if (Device.OS == TargetPlatform.Android)
			{
				ComposeEditor.Completed += HandleCompleted;
			}

			((MessageComposePageViewModel)BindingContext).SetData (Message);

			base.OnAppearing ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			if (Device.OS == TargetPlatform.Android)
			{
				ComposeEditor.Completed -= HandleCompleted;
			}

			Messenger.Default.Send<MessageSentNotification>(new MessageSentNotification () { Sent = true });
		}

		void HandleCompleted (object sender, EventArgs ars)
		{			
			var editor = sender as Editor;
			if (editor != null)
			{
				editor.Unfocus ();
			}
		}

	}
}
