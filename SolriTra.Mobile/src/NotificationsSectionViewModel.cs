/*
 * Loads and exposes the data for a notifications section: the latest announcement and up to three
 * recent messages. The constructor registers for InboxUpdatedMessage on the default messenger and
 * starts GetMessageData, wrapping that task in NotifyTaskCompletion; later inbox updates with
 * RefreshView set run the same load again. GetMessageData queries MessagingMediator for the
 * announcement, the latest messages and the unread count, then copies each message into a fixed
 * set of per-row properties. Two commands either open a message thread or broadcast a scroll
 * request, and every property setter goes through Set so bindings receive change notifications.
 */
using System;
using System.Threading.Tasks;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
	public class NotificationsSectionViewModel : BaseViewModel
	{
		/// <summary>
		/// Sole data source for every load; assigned once in the constructor.
		/// </summary>
		readonly MessagingMediator MessagingMediator;

		/// <summary>
		/// Backing field for NotificationLoader; the constructor assigns through the property so
		/// the change is announced.
		/// </summary>
		NotifyTaskCompletion notificationLoader;
		RelayCommand<Message> navigateToThreadCommand;
		RelayCommand scrollToMessages;

		public NotificationsSectionViewModel(ViewModelCommonServices services, MessagingMediator messagingMediator) : base(services)
		{
			MessagingMediator = messagingMediator;

			// Registration happens before the initial load starts, so an update arriving during
			// that load triggers a second GetMessageData run that writes the same properties.
			Messenger.Default.Register<InboxUpdatedMessage>(this, HandleDataRecieved);

			// Only the initial load is wrapped here; reloads from HandleDataRecieved do not
			// replace NotificationLoader.
			NotificationLoader = new NotifyTaskCompletion(GetMessageData());
		}

		public NotifyTaskCompletion NotificationLoader
		{
			get
			{
				return notificationLoader;
			}
			set
			{
				Set(() => NotificationLoader, ref notificationLoader, value);
			}
		}

		/// <summary>
		/// async void because it is a messenger callback; GetMessageData catches its own
		/// exceptions, and messages with RefreshView false are ignored.
		/// </summary>
		async void HandleDataRecieved (InboxUpdatedMessage message)
		{
			if (message.RefreshView)
				await GetMessageData();
		}

		/// <summary>
		/// Steps run in order: announcement, then at most three messages, then the unread count,
		/// which is only fetched when messages exist. A null announcement or an empty list leaves
		/// the earlier announcement fields and section visibility untouched.
		/// </summary>
		async Task GetMessageData()
		{
			try
			{
				LatestAnnouncement = await MessagingMediator.GetLatestAnnouncement();
				if (LatestAnnouncement != null)
				{
					// Joins the current culture's short time ("t") and short date ("d") with " |
					// ", giving text such as the time, a bar, and the date.
					LatestAnnouncementDateTime = string.Format("{0} | {1}", LatestAnnouncement.Created.ToString("t"), LatestAnnouncement.Created.ToString("d"));
					LatestAnnouncementText = LatestAnnouncement.Body;
					LastAnnouncmentSectionVisible = true;
				}

				// The limit of 3 matches the three display rows filled below.
				var latestMessages = await MessagingMediator.GetLatestMessagesForDisplay(3);
				// Rows that no message fills below are hidden.
				HasMessageOne = HasMessageTwo = HasMessageThree = false;

				// For a null or empty result all three rows stay hidden, and NewMessages,
				// NewMessagesText and MessagesSectionVisible keep their previous values.
				if (latestMessages != null && latestMessages.Count > 0)
				{
					var newMessagesCount = await MessagingMediator.GetUnreadMessagesCount();

					// With an unread count of 5, NewMessages is true and the text reads "5 New
					// Messages"; with 0, the text is just "Messages".
					NewMessages = newMessagesCount > 0;

					NewMessagesText = newMessagesCount > 0 ? string.Format("{0} New Messages", newMessagesCount) : "Messages";

					foreach (var message in latestMessages)
					{
						// The position found by IndexOf picks the row. Any entries past index 2
						// match no branch and are not shown.
						var index = latestMessages.IndexOf(message);

						if (index == 0)
						{
							Message1 = message;
							HasMessageOne = true;
							// Announcement rows show the type string itself as the title instead
							// of the author's name.
							MessagesOneTitle = message.MessageType == "Announcement" ? message.MessageType : message.Author.Name;
							MessagesOneSubtitle = message.Subject;
							// The two flags are set as opposites, so each filled row has exactly
							// one true, letting the view choose between the announcement layout
							// and the regular one.
							IsMessageOneinv = message.MessageType == "Announcement";
							IsMessageOne = message.MessageType != "Announcement";
							// Row one always uses the author's photo, or "silhouette" when it is
							// blank, even for announcements; rows two and three use "announcement"
							// instead.
							MessageOneImage = string.IsNullOrWhiteSpace(message.Author.Photo) ? "silhouette" : message.Author.Photo;

							// A message created today shows only its short time, for example
							// 09:30. Older messages show only their short date.
							if (message.Created.Date == DateTime.Today)
							{
								MessagesOneDateTime = message.Created.ToString("t");
							}
							else
							{
								MessagesOneDateTime = message.Created.ToString("d");
							}
						}
						else if (index == 1)
						{
							Message2 = message;
							HasMessageTwo = true;
							IsMessageTwoinv = message.MessageType == "Announcement";
							IsMessageTwo = message.MessageType != "Announcement";
							MessageTwoTitle = message.MessageType == "Announcement" ? message.MessageType : message.Author.Name;
							MessageTwoSubtitle = message.Subject;
							// The announcement check comes first; only regular messages fall
							// through to the photo-or-"silhouette" choice.
							MessageTwoImage = message.MessageType == "Announcement" ? "announcement" : string.IsNullOrWhiteSpace(message.Author.Photo) ? "silhouette" : message.Author.Photo;

							if (message.Created.Date == DateTime.Today)
							{
								MessageTwoDateTime = message.Created.ToString("t");
							}
							else
							{
								MessageTwoDateTime = message.Created.ToString("d");
							}
						}
						else if (index == 2)
						{
							Message3 = message;
							HasMessageThree = true;
							IsMessageThreeinv = message.MessageType == "Announcement";
							IsMessageThree = message.MessageType != "Announcement";
							MessageThreeTitle = message.MessageType == "Announcement" ? message.MessageType : message.Author.Name;
							MessageThreeSubtitle = message.Subject;
							MessageThreeImage = message.MessageType == "Announcement" ? "announcement" : string.IsNullOrWhiteSpace(message.Author.Photo) ? "silhouette" : message.Author.Photo;

							if (message.Created.Date == DateTime.Today)
							{
								MessageThreeDateTime = message.Created.ToString("t");
							}
							else
							{
								MessageThreeDateTime = message.Created.ToString("d");
							}
						}
					}

					// Only ever set to true here, after at least one row was filled.
					MessagesSectionVisible = true;
				}
			}
            catch(Exception ex)
            {
				// Any exception from the mediator calls ends the load early, and properties
				// assigned before the failure keep their new values.
				HandleException(ex);
            }
		}

		public RelayCommand<Message> NavigateToThreadCommand
		{
			get
			{
				// Created on first access and reused afterwards.
				return navigateToThreadCommand ??
					(navigateToThreadCommand = new RelayCommand<Message>(
						(message) =>
						{
							// The tapped Message is passed as the navigation parameter for the
							// "MessagesThreadPage" key.
							NavigationService.NavigateTo("MessagesThreadPage", message);
						}
						));
			}
		}

		public RelayCommand ScrollToMessages
		{
			get
			{
				return scrollToMessages ??
					(scrollToMessages = new RelayCommand(
						() => Scroll()));
			}
		}

		#region Public Methods

		public void Scroll()
		{
			// Only broadcasts the request; whatever registered for MyConferenceScrollToMessage
			// does the scrolling.
			Messenger.Default.Send(new MyConferenceScrollToMessage());
		}
		#endregion

		#region Staten Variables
		#region Object Variables

		/// <summary>
		/// Message1 to Message3 hold the Message objects behind the three rows, matching the
		/// parameter type of NavigateToThreadCommand.
		/// </summary>
		Message message1;
		public Message Message1
		{
			get
			{
				return message1;
			}
			set
			{
				Set(() => Message1, ref message1, value);
			}
		}

		Message message2;
		public Message Message2
		{
			get
			{
				return message2;
			}
			set
			{
				Set(() => Message2, ref message2, value);
			}
		}

		Message message3;
		public Message Message3
		{
			get
			{
				return message3;
			}
			set
			{
				Set(() => Message3, ref message3, value);
			}
		}

		/// <summary>
		/// Assigned before the null check in GetMessageData, so a null result is stored here too.
		/// </summary>
		Message latestAnnouncement;
		public Message LatestAnnouncement
		{
			get
			{
				return latestAnnouncement;
			}
			set
			{
				Set(() => LatestAnnouncement, ref latestAnnouncement, value);
			}
		}

		string newMessagesText;
		/// <summary>
		/// Either "N New Messages" or "Messages", depending on the unread count.
		/// </summary>
		public string NewMessagesText
		{
			get
			{
				return newMessagesText;
			}
			set
			{
				Set(() => NewMessagesText, ref newMessagesText, value);
			}
		}

		string messageOneTitle;
		public string MessagesOneTitle
		{
			get
			{
				return messageOneTitle;
			}
			set
			{
				Set(() => MessagesOneTitle, ref messageOneTitle, value);
			}
		}

		string messageTwoTitle;
		public string MessageTwoTitle
		{
			get
			{
				return messageTwoTitle;
			}
			set
			{
				Set(() => MessageTwoTitle, ref messageTwoTitle, value);
			}
		}

		string messageThreeTitle;
		public string MessageThreeTitle
		{
			get
			{
				return messageThreeTitle;
			}
			set
			{
				Set(() => MessageThreeTitle, ref messageThreeTitle, value);
			}
		}


		string messageOneSubtitle;
		public string MessagesOneSubtitle
		{
			get
			{
				return messageOneSubtitle;
			}
			set
			{
				Set(() => MessagesOneSubtitle, ref messageOneSubtitle, value);
			}
		}

		string messageTwoSubtitle;
		public string MessageTwoSubtitle
		{
			get
			{
				return messageTwoSubtitle;
			}
			set
			{
				Set(() => MessageTwoSubtitle, ref messageTwoSubtitle, value);
			}
		}

		string messageThreeSubtitle;
		public string MessageThreeSubtitle
		{
			get
			{
				return messageThreeSubtitle;
			}
			set
			{
				Set(() => MessageThreeSubtitle, ref messageThreeSubtitle, value);
			}
		}


		string messageOneDateTime;
		public string MessagesOneDateTime
		{
			get
			{
				return messageOneDateTime;
			}
			set
			{
				Set(() => MessagesOneDateTime, ref messageOneDateTime, value);
			}
		}

		string messageTwoDateTime;
		public string MessageTwoDateTime
		{
			get
			{
				return messageTwoDateTime;
			}
			set
			{
				Set(() => MessageTwoDateTime, ref messageTwoDateTime, value);
			}
		}

		string messageThreeDateTime;
		public string MessageThreeDateTime
		{
			get
			{
				return messageThreeDateTime;
			}
			set
			{
				Set(() => MessageThreeDateTime, ref messageThreeDateTime, value);
			}
		}


		string messageOneImage;
		public string MessageOneImage
		{
			get
			{
				return messageOneImage;
			}
			set
			{
				Set(() => MessageOneImage, ref messageOneImage, value);
			}
		}

		bool isMessageOne;
		/// <summary>
		/// IsMessageOne and IsMessageOneinv are always written together as opposites; the same
		/// holds for rows two and three.
		/// </summary>
		public bool IsMessageOne
		{
			get
			{
				return isMessageOne;
			}
			set
			{
				Set(() => IsMessageOne, ref isMessageOne, value);
			}
		}
		bool isMessageOneinv;
		public bool IsMessageOneinv
		{
			get
			{
				return isMessageOneinv;
			}
			set
			{
				Set(() => IsMessageOneinv, ref isMessageOneinv, value);
			}
		}

		string messageTwoImage;
		public string MessageTwoImage
		{
			get
			{
				return messageTwoImage;
			}
			set
			{
				Set(() => MessageTwoImage, ref messageTwoImage, value);
			}
		}

		bool isMessageTwo;
		public bool IsMessageTwo
		{
			get
			{
				return isMessageTwo;
			}
			set
			{
				Set(() => IsMessageTwo, ref isMessageTwo, value);
			}
		}
		bool isMessageTwoinv;
		public bool IsMessageTwoinv
		{
			get
			{
				return isMessageTwoinv;
			}
			set
			{
				Set(() => IsMessageTwoinv, ref isMessageTwoinv, value);
			}
		}

		string messageThreeImage;
		public string MessageThreeImage
		{
			get
			{
				return messageThreeImage;
			}
			set
			{
				Set(() => MessageThreeImage, ref messageThreeImage, value);
			}
		}

		bool isMessageThree;
		public bool IsMessageThree
		{
			get
			{
				return isMessageThree;
			}
			set
			{
				Set(() => IsMessageThree, ref isMessageThree, value);
			}
		}
		bool isMessageThreeinv;
		public bool IsMessageThreeinv
		{
			get
			{
				return isMessageThreeinv;
			}
			set
			{
				Set(() => IsMessageThreeinv, ref isMessageThreeinv, value);
			}
		}

		/// <summary>
		/// No code in this class sets it back to false once it is true.
		/// </summary>
		bool messagesSectionVisible;
		public bool MessagesSectionVisible
		{
			get
			{
				return messagesSectionVisible;
			}
			set
			{
				Set(() => MessagesSectionVisible, ref messagesSectionVisible, value);
			}
		}

		bool hasMessageOne;
		/// <summary>
		/// GetMessageData resets all three HasMessage flags at the start of each message pass, then
		/// sets one to true for each row it fills.
		/// </summary>
		public bool HasMessageOne
		{
			get
			{
				return hasMessageOne;
			}
			set
			{
				Set(() => HasMessageOne, ref hasMessageOne, value);
			}
		}

		bool hasMessagetwo;
		public bool HasMessageTwo
		{
			get
			{
				return hasMessagetwo;
			}
			set
			{
				Set(() => HasMessageTwo, ref hasMessagetwo, value);
			}
		}
		bool hasMessageThree;
		public bool HasMessageThree
		{
			get
			{
				return hasMessageThree;
			}
			set
			{
				Set(() => HasMessageThree, ref hasMessageThree, value);
			}
		}

		bool newMessages;
		/// <summary>
		/// True only when the last load with messages reported one or more unread.
		/// </summary>
		public bool NewMessages
		{
			get
			{
				return newMessages;
			}
			set
			{
				Set(() => NewMessages, ref newMessages, value);
			}
		}

		string latestAnnouncementDateTime;
		/// <summary>
		/// Holds the combined "time | date" text built in GetMessageData.
		/// </summary>
		public string LatestAnnouncementDateTime
		{
			get
			{
				return latestAnnouncementDateTime;
			}
			set
			{
				Set(() => LatestAnnouncementDateTime, ref latestAnnouncementDateTime, value);
			}
		}

		string latestAnnouncementText;
		public string LatestAnnouncementText
		{
			get
			{
				return latestAnnouncementText;
			}
			set
			{
				// Truncates long bodies before storing them: a 200-character body becomes its
				// first 138 characters plus "...", 141 in total. A body of exactly 138 characters
				// is kept as is.
				if (value.Length > 138)
				{
					value = value.Substring(0, 138);
					value += "...";
				}
				Set(() => LatestAnnouncementText, ref latestAnnouncementText, value);
			}
		}

		bool lastAnnouncmentSectionVisible;
		/// <summary>
		/// Only set to true, when a non-null announcement loads; nothing here hides the section
		/// again.
		/// </summary>
		public bool LastAnnouncmentSectionVisible
		{
			get
			{
				return lastAnnouncmentSectionVisible;
			}
			set
			{
				Set(() => LastAnnouncmentSectionVisible, ref lastAnnouncmentSectionVisible, value);
			}
		}
		#endregion
		#endregion
	}
}
