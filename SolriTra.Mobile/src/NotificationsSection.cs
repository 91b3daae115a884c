/*
 * Loads this content view's markup, then binds a NotificationsSectionViewModel to it, passing
 * false to the binder.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class NotificationsSection : ContentView
    {
        public NotificationsSection()
        {
            this.InitializeComponent();

            ViewModelBinder.BindViewModel<NotificationsSectionViewModel>(this, false);
        }
    }
}
