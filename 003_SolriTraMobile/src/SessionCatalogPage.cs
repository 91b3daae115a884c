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
            InitializeComponent ();
            ViewModelBinder.BindViewModel<SessionCatalogPageViewModel>(this, false);
            Messenger.Default.Register<ScrollToPositionMessage>(this, ScrollToCurrentSession);
        }

        public async void ScrollToCurrentSession(ScrollToPositionMessage message)
        {
			//Hold for layouts to finish
			await Task.Delay(200);

			var topic = message.Item as Topic;

			// The row view model is found by the topic Id as a string key; the item must be a
			// Topic.
			var item = ViewModelBinder.GetViewModelByKey<SessionCellViewModel>(topic.Id.ToString());
            SessionList.ScrollTo(item, null, message.Position, message.Animate);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SessionCatalogPage));
            SessionList = this.FindByName<ProgressiveLoadListView>("SessionList");
        }
    }
}
