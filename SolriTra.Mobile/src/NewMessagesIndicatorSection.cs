/*
 * Loads this view's markup, then binds a NotificationsSectionViewModel, the same view model type
 * that NotificationsSection binds.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class NewMessagesIndicatorSection : ContentView
    {
        public NewMessagesIndicatorSection()
        {
            this.InitializeComponent();

            ViewModelBinder.BindViewModel<NotificationsSectionViewModel>(this, false);
        }
    }
}
