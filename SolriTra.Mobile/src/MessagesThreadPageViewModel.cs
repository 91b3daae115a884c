/*
 * Drives the page that shows one conversation or announcement. SetMessage is the entry point and
 * is rerun by the refresh command. It hides the list and disables compose, marks the thread read,
 * sets the title, then fills Messages. Plain messages get the fetched thread with its replies,
 * while announcements get a single row built from the root message. Each loader turns the list
 * back on once its rows are ready. The thread loader also chooses the registrant a reply goes to,
 * which the compose and profile commands read.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Xamarin.Forms;
using SolriTra.Mobile.Framework;


namespace SolriTra.Mobile
{
	public class MessagesThreadPageViewModel : BasePageViewModel
	{
		#region Fields

		readonly MessagingMediator MessagingMediator;
		readonly AttendeeMediator AttendeeMediator;
		/// <summary>
		/// Read once in the constructor; its RegistrantKey identifies the signed-in user for
		/// IsReply.
		/// </summary>
		readonly Configuration Configuration;

		#endregion

		#region Constructors

		public MessagesThreadPageViewModel(
			ViewModelCommonServices services,
			MessagingMediator messagingMediator,
			AttendeeMediator attendeeMediator)
			: base(services)
		{
			this.MessagingMediator = messagingMediator;
			Configuration = AppStateProxy.GetCurrent<Configuration>();
			this.AttendeeMediator = attendeeMediator;
		}

		#endregion

		#region Properties

		public Message RootMessage { get; set; }

		public SendToRegistrant SendToRegistrant{ get; set; }

		bool composeEnabled;
		public bool ComposeEnabled
		{
			get { return composeEnabled; }
			// CanExecuteChanged is raised only when the value actually changes, so the compose
			// command's state follows every switch.
			set { if (Set(() => ComposeEnabled, ref composeEnabled, value)) AddMessageCommand.RaiseCanExecuteChanged(); }
		}
		bool tableVisible;
		public bool TableVisible
		{
			get { return tableVisible; }
			set { Set(() => TableVisible, ref tableVisible, value); }
		}

		ImageSource infoIcon;
		public ImageSource InfoIcon
		{
			get { return infoIcon; }
			set { Set(() => InfoIcon, ref infoIcon, value); }
		}

		NotifyTaskCompletion<ObservableCollection<MessagingThreadCellViewModel>> messages;
		public NotifyTaskCompletion<ObservableCollection<MessagingThreadCellViewModel>> Messages
		{
			get { return messages; }
			set { Set(() => Messages, ref messages, value); }
		}

		#endregion

		#region Commands

		RelayCommand addMessageCommand;
		public RelayCommand AddMessageCommand
		{
			get
			{
				// Created on first use. The message and recipient are read when the command runs,
				// not when it is created. CanExecute follows ComposeEnabled, which only a loaded
				// message thread sets to true.
				return addMessageCommand
					?? (addMessageCommand = new RelayCommand(() => NavigationService.NavigateTo("MessageComposePage", new MessageData(RootMessage, SendToRegistrant)), () => ComposeEnabled));
			}
		}

		RelayCommand navigateToProfile;
		public RelayCommand NavigateToProfile
		{
			get
			{
				return navigateToProfile
					?? (navigateToProfile = new RelayCommand(
						async () =>
						{
							await GoToProfilePage();
					}));
			}
		}

		RelayCommand refreshListData;
		public RelayCommand RefreshListData
		{
			get
			{
				return refreshListData
					?? (refreshListData = new RelayCommand(
						() =>
						{
							SetMessage(RootMessage);
					}));
			}
		}

		#endregion

		#region Methods

		public void SetMessage(Message message)
		{
			try
			{
				// Hidden and disabled first, so rows and compose from a previous load are not
				// offered while the new data loads.
				TableVisible = false;
				ComposeEnabled = false;

				RootMessage = message;
				MessagingMediator.MarkMessagesAsRead(RootMessage.ThreadId);
				Title = RootMessage.MessageType == "Announcement" ? RootMessage.MessageType : RootMessage.Subject;

				// A type other than these two leaves Messages and InfoIcon as they were, with the
				// list still hidden.
				switch (RootMessage.MessageType)
				{
					case "Message":
						InfoIcon = ImageSource.FromFile(ToolbarIcons.InfoWhite);
						// The fetch task starts here and is handed to NotifyTaskCompletion, so
						// SetMessage returns before the rows exist.
						Messages = new NotifyTaskCompletion<ObservableCollection<MessagingThreadCellViewModel>>(GetMessageThread());
						break;
					case "Announcement":
						InfoIcon = null;
						// The announcement cell is built here, on the UI thread, so its property
						// changes reach the bindings there.
						Messages = new NotifyTaskCompletion<ObservableCollection<MessagingThreadCellViewModel>>(Task.FromResult(GetAnnouncementMessageData()));
						break;
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		public ObservableCollection<MessagingThreadCellViewModel> GetAnnouncementMessageData()
		{
			try
			{
				var items = new ObservableCollection<MessagingThreadCellViewModel>();
				var item = ViewModelBinder.GetViewModel<MessagingThreadCellViewModel>();
				// Passing false marks the announcement as not a reply, so it is drawn like the
				// user's own message.
				item.Init(RootMessage.MessageType, RootMessage.Body, RootMessage.Created, false);

				items.Add(item);
				ComposeEnabled = false;
				TableVisible = true;
				return items;
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}

			// Reached only after an exception; the list stays hidden.
			return new ObservableCollection<MessagingThreadCellViewModel>();
		}

		public async Task<ObservableCollection<MessagingThreadCellViewModel>> GetMessageThread()
		{
			try
			{
				// A null thread falls through to the empty result, leaving the list hidden and
				// compose disabled.
				var thread = await MessagingMediator.GetThread(RootMessage.ThreadId);

				if (thread != null)
				{
					// Runs before any rows are built, so the recipient is known by the time
					// compose is enabled.
					CreateSendToRegistrantObject(thread);

					var items = new ObservableCollection<MessagingThreadCellViewModel>();

					if (thread.Replies != null && thread.Replies.Count > 0)
					{
						// Replies are sorted oldest first. The root row is added before them, so a
						// thread with two replies yields three rows.
						var replies = thread.Replies.OrderBy(t => t.Created);

						// Add the root message to the list
						var item = ViewModelBinder.GetViewModel<MessagingThreadCellViewModel>();
						item.Init(ConstantsHelper.MessageTypeMessage, thread.Body, thread.Created, IsReply(thread.Author.Key));
						items.Add(item);


						foreach (var reply in replies)
						{
							var subItem = ViewModelBinder.GetViewModel<MessagingThreadCellViewModel>();
							subItem.Init(ConstantsHelper.MessageTypeMessage, reply.Body, reply.Created, IsReply(reply.Author.Key));
							items.Add(subItem);
						}
					}
					else
					{
						// The root message is not associated with a thread
						var item = ViewModelBinder.GetViewModel<MessagingThreadCellViewModel>();
						// With no replies only the root message is shown, and it must have an author.
						item.Init(RootMessage.MessageType, RootMessage.Body, RootMessage.Created, IsReply(RootMessage.Author.Key));
						items.Add(item);
					}

					TableVisible = true;
					ComposeEnabled = true;
					return items;
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}

			return new ObservableCollection<MessagingThreadCellViewModel>();
		}

		/// <summary>
		/// True when the author is someone other than the signed-in registrant. For example, key
		/// "a" against a RegistrantKey of "b" gives true. The comparison is an exact,
		/// case-sensitive string match.
		/// </summary>
		bool IsReply(String key)
		{
			var registrantKey = Configuration.RegistrantKey;
			return key != registrantKey;
		}

		void CreateSendToRegistrantObject(Thread thread)
		{
			try
			{
				// Before we can send a repley to this user, we need to identify the registrant name and key
				if (thread.Replies != null && thread.Replies.Count > 0)
				{
					// Takes the first reply by another author in stored order, not sorted order.
					var otherReply = thread.Replies.FirstOrDefault(r => IsReply(r.Author.Key));

					if (otherReply != null)
					{
						SendToRegistrant = SendToRegistrant.Create(otherReply.Author.Name, Guid.Parse(otherReply.Author.Key));
						return;
					}
				}

				// Used when every reply is the user's own, or when there are none. Guid.Parse
				// throws on a key that is not a GUID; that exception is handled below and
				// SendToRegistrant keeps its previous value.
				SendToRegistrant = SendToRegistrant.Create(RootMessage.Author.Name, Guid.Parse(RootMessage.Author.Key));
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		async Task GoToProfilePage()
		{
			try
			{
				// Without a recipient, for example on an announcement, the command does nothing.
				if (SendToRegistrant != null)
				{
					var attendee = await AttendeeMediator.GetAttendeeByKey(SendToRegistrant.RegistrantKey);

					// An unknown attendee also leaves the page where it is.
					if (attendee != null)
					{
						var data = new AttendeeNavData()
						{
							Attendee = attendee
						};

						await NavigationService.NavigateTo(ConstantsHelper.AttendeeDetailPage, data);
					}
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		#endregion
	}
}
