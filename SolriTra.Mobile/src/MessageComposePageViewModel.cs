/*
 * Backs a compose screen for a new message or a reply. SetData must run before sending, since
 * PostMessage reads the stored MessageData; a message with no original Message is new and
 * editable, otherwise the reply uses the original subject and id. The body shows a placeholder
 * held as its actual text, which the IsFocused setter swaps in and out and PostMessage rejects.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace SolriTra.Mobile
{
	public class MessageComposePageViewModel : BasePageViewModel
	{
		readonly MessagingMediator MessagingMediator;

		RelayCommand sendCommand;
		RelayCommand cancelCommand;

		const string Placeholder = "Enter Message";
		const string SubjectPlaceholder = "Message Subject";

		public RelayCommand SendCommand
		{
			get
			{
				return sendCommand ??
					   (sendCommand =
						   new RelayCommand(async () =>
						   {
								await PostMessage();
						   }));
			}
		}

		public RelayCommand CancelCommand
		{
			get
			{
				return cancelCommand ??
					   (cancelCommand = new RelayCommand(() => NavigationService.GoBack()));
			}
		}

		string to;

		public string To
		{
			get { return to; }
			set { Set(() => To, ref to, value); }
		}

		string subject;
		public string Subject
		{
			get { return subject; }
			set { Set(() => Subject, ref subject, value); }
		}

		string messageBody;

		public string MessageBody
		{
			get { return messageBody; }
			set { Set(() => MessageBody, ref messageBody, value); }
		}

		bool sendingMessage;
		public bool SendingMessage
		{
			get { return sendingMessage; }
			set { Set(() => SendingMessage, ref sendingMessage, value); }
		}

		bool canEdit;
		public bool CanEdit
		{
			get { return canEdit; }
			set { Set(() => CanEdit, ref canEdit, value); }
		}

		bool isFocused;
		public bool IsFocused
		{
			get { return isFocused; }
			// Focus gained on the placeholder clears it; focus lost with a blank body such as "  "
			// restores it. The body changes before IsFocused itself is raised.
			set { 
				
				if (value && MessageBody == Placeholder)
				{
					MessageBody = string.Empty;
				}
				else if (!value && String.IsNullOrWhiteSpace(MessageBody))
				{
					MessageBody = Placeholder;
				}

				Set(() => IsFocused, ref isFocused, value); 
			}
		}


		MessageData MessageData;

		public MessageComposePageViewModel(ViewModelCommonServices services, 
			MessagingMediator messagingMediator) : base (services)
		{
			MessagingMediator = messagingMediator;
			SendingMessage = false;
			LogEvent("Messages", EventActions.Click, EventLabels.NewMessage);
		}


		public void SetData(MessageData message)
		{
			try
			{
				MessageData = message;

				// A null original message means a new message, so the subject stays editable; a
				// reply copies the original subject instead. A null message argument throws here
				// and is reported by the catch.
				CanEdit = MessageData.Message == null;

				if (!CanEdit)
				{
					Subject = MessageData.Message.Subject;
				}

				To = message.Author.Name;

				MessageBody = Placeholder;
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}

		public async Task PostMessage()
		{
			try
			{
				if (!String.IsNullOrWhiteSpace(MessageBody) && MessageBody != Placeholder)
				{
					if (!String.IsNullOrWhiteSpace(Subject) && Subject != SubjectPlaceholder)
					{
						// SendingMessage is bound UI state, so it is set through the main thread
						// both before and after the await.
						Device.BeginInvokeOnMainThread(() => SendingMessage = true);
						string messageKey;

						if (CanEdit)
						{
							messageKey = null;
						}
						else
						{
							// Replies pass the original message id in "D" format (32 hex digits
							// with hyphens); new messages pass null.
							messageKey = MessageData.Message.Id.ToString("D");
						}

						var success = await MessagingMediator.SendMessage (MessageData.Author.RegistrantKey.ToString ("D"), 
							Subject, MessageBody, messageKey);
						
						Device.BeginInvokeOnMainThread(() => SendingMessage = false);

						if (success)
						{
							LogEvent("Messages", EventActions.Click, EventLabels.MessageSent);
							await DialogService.ShowMessage("Message Successfully Sent!", "Success!", "OK", NavigationService.GoBack);
						}
						else 
						{
							await DialogService.ShowMessage("Message Failed to Send", "Error");
						}
					}
					else 
					{
						await DialogService.ShowMessage("Please enter a subject", "Error");
					}

				}
				else
				{
					await DialogService.ShowMessage("Please enter some message text", "Error");
				}
			}
			catch (Exception ex)
			{
				// Clears the busy state when the send or a dialog throws, because the reset after
				// the await is then skipped.
				Device.BeginInvokeOnMainThread(() => SendingMessage = false);
				HandleException(ex, true);
			}
		}

	}
}
