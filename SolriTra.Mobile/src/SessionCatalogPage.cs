/*
 * Shows the session catalog page: it loads its XAML, binds a SessionCatalogPageViewModel and
 * subscribes on the default messenger for scroll requests. When a ScrollToPositionMessage arrives,
 * it waits briefly, then scrolls SessionList to the message's item, group and position.
 */
using System;
using System.Threading.Tasks;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.SessionCatalogPage.xaml", "SessionCatalogPage.xaml", typeof(SolriTra.Mobile.SessionCatalogPage))]

namespace SolriTra.Mobile
{
    public class SessionCatalogPage : ContentPage
    {
        ProgressiveLoadListView SessionList;

        public SessionCatalogPage ()
        {
            // This runs before the registration, so SessionList is set before
            // ScrollToCurrentSession can run.
            InitializeComponent ();
            ViewModelBinder.BindViewModel<SessionCatalogPageViewModel>(this, false);
            Messenger.Default.Register<ScrollToPositionMessage>(this, ScrollToCurrentSession);
        }

        public async void ScrollToCurrentSession(ScrollToPositionMessage message)
        {
			//Hold for layouts to finish
			await Task.Delay(200);

			// The list holds the topics themselves, grouped by day.
            SessionList.ScrollTo(message.Item, message.Group, message.Position, message.Animate);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SessionCatalogPage));
            SessionList = this.FindByName<ProgressiveLoadListView>("SessionList");
        }
    }
}
