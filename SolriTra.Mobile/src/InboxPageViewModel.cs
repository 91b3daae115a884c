/*
 * Loads the user's inbox into list cells and lets the user open a thread or jump to the attendees
 * list. Construction starts a load at once, and RefreshListData repeats it by replacing Messages
 * with a new wrapper around a fresh GetMessageData task. GetMessageData first has
 * MessagingMediator fetch from the API, then reads the inbox and builds one cell per message.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using Albevo.Mobile.Bindables;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
	public class InboxPageViewModel : BasePageViewModel
	{
		#region Constructor

		public InboxPageViewModel(ViewModelCommonServices services, MessagingMediator messagingMediator) : base(services)
		{
			MessagingMediator = messagingMediator;

			RefreshMessageData();
		}
			
		#endregion

		#region Private VMs 

		private readonly MessagingMediator MessagingMediator;

		#endregion

		#region Associated Commands
		
		private AsyncRelayCommand<MessagesListCellViewModel> itemTappedCommand;
		public AsyncRelayCommand<MessagesListCellViewModel> ItemTappedCommand
		{
			// A null cell yields an already finished task, so nothing happens; otherwise the
			// tapped message is passed to the thread page.
			get { return itemTappedCommand ?? (itemTappedCommand = new AsyncRelayCommand<MessagesListCellViewModel>( messageCellVM => messageCellVM == null ? Task.FromResult(true) : NavigationService.NavigateTo("MessagesThreadPage", messageCellVM.Message))); }
		}

		#endregion

		#region Data members

		NotifyTaskCompletion<ObservableCollection<MessagesListCellViewModel>> messages;
		public NotifyTaskCompletion<ObservableCollection<MessagesListCellViewModel>> Messages
		{
			get
			{
				return messages;
			}

			set
			{
				Set(() => Messages, ref messages, value);
			}
		}

		
		private RelayCommand composeNewButtonCommand;
		public RelayCommand ComposeNewButtonCommand
		{
			get { return composeNewButtonCommand ?? (composeNewButtonCommand = new RelayCommand(async () => await DisplayActionSheetAndNavigate())); }
		}

		private RelayCommand refreshListData;
		public RelayCommand RefreshListData
		{
			get { return refreshListData ?? (refreshListData = new RelayCommand(RefreshMessageData)); }
		}
		#endregion

		#region Methods

		public void RefreshMessageData()
		{
			// Each call starts a new load and swaps in a new wrapper instead of reusing the old
			// one.
			Messages = new NotifyTaskCompletion<ObservableCollection<MessagesListCellViewModel>>(GetMessageData());
		}

		private async Task<ObservableCollection<MessagesListCellViewModel>> GetMessageData()
		{
			try
			{
				//Call 2 endpoints, one to get all notices and pull in my messages. 
				await MessagingMediator.FetchMessagesAndAnnouncementsFromAPI();

				List<Message> messages = await MessagingMediator.GetMessageInbox();

				// A null or empty inbox falls through to the empty collection below, so this
				// method never returns null.
				if (messages != null && messages.Count > 0)
				{
					ObservableCollection<MessagesListCellViewModel> messageDataSource = new ObservableCollection<MessagesListCellViewModel>();

					foreach (Message message in messages)
					{
						MessagesListCellViewModel messageCellVM = ViewModelBinder.GetViewModel<MessagesListCellViewModel>();
						messageCellVM.Init(message);
						messageDataSource.Add(messageCellVM);
					}
						
					return messageDataSource;
				}
			}
			catch (Exception ex)
			{
				// After the exception is handled, the empty collection below is returned, so the
				// list shows no items instead of failing.
				HandleException(ex);
			}
			return new ObservableCollection<MessagesListCellViewModel>();
		}

		private async Task DisplayActionSheetAndNavigate()
		{
			string destination = await DialogService.DisplayActionSheet("Go to...", "Cancel", null,
				"Attendees List");
			
			// The only offered choice; Cancel or dismissing the sheet gives another value, and
			// then nothing happens.
			if (destination == "Attendees List")
			{
				await NavigationService.NavigateTo("PeoplePage");
			}
		}
		#endregion
	}
}
