/*
 * Builds the Messages screen as a tabbed page with one Inbox tab. The tabbed page and the inbox
 * each bind to their own view model. The inbox list's items, refresh state, pull-to-refresh, item
 * taps and the New button all go through InboxPageViewModel.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Messages (key "MessagesPage"): an Inbox tab listing messages and announcements.
    /// </summary>
    public class MessagesTabbedPage : TabbedPage
    {
        public MessagesTabbedPage()
        {
            ViewModelBinder.BindViewModel<MessagesTabbedPageViewModel>(this);
            this.SetBinding(TitleProperty, nameof(MessagesTabbedPageViewModel.Title));

            var inbox = new ContentPage { Title = "Inbox" };
            ViewModelBinder.BindViewModel<InboxPageViewModel>(inbox, true); // a fresh inbox load on every visit

            var list = new ExtendedListView { HasUnevenRows = true, IsPullToRefreshEnabled = true, ItemTemplate = new DataTemplate(typeof(MessagesListCell)) };
            // Messages is read through its Result property, so the list fills once the result is
            // available.
            list.SetBinding(ListView.ItemsSourceProperty, "Messages.Result");
            // The spinner shows while Messages is not completed. OneWay keeps a pull gesture from
            // writing back into the view model.
            list.SetBinding(ListView.IsRefreshingProperty, "Messages.IsNotCompleted", BindingMode.OneWay);
            list.SetBinding(ListView.RefreshCommandProperty, nameof(InboxPageViewModel.RefreshListData));
            // ItemTappedCommand comes from ExtendedListView, not ListView, so the list must be an
            // ExtendedListView.
            list.SetBinding(ExtendedListView.ItemTappedCommandProperty, nameof(InboxPageViewModel.ItemTappedCommand), BindingMode.OneWay);
            inbox.Content = list;

            // The New button belongs to the inbox tab, not to the tabbed page, so it shows while
            // that tab is displayed.
            var compose = new ToolbarItem { Text = "New" };
            compose.SetBinding(ToolbarItem.CommandProperty, nameof(InboxPageViewModel.ComposeNewButtonCommand));
            inbox.ToolbarItems.Add(compose);

            Children.Add(inbox);
        }
    }
}
