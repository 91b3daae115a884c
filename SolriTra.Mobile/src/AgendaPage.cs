/*
 * Shows the agenda list page: it loads its XAML, binds an AgendaCatalogPageViewModel and
 * subscribes on the default messenger for scroll requests. When a ScrollToPositionMessage arrives,
 * it waits briefly, then scrolls AgendaList to the message's item, group and position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.AgendaPage.xaml", "AgendaPage.xaml", typeof(SolriTra.Mobile.AgendaPage))]

namespace SolriTra.Mobile
{
    public class AgendaPage : ContentPage
    {
        private ListView AgendaList;

        public AgendaPage()
        {
            // This runs before the messenger registration, so AgendaList is set before any scroll
            // message can reach ScrollToNowPosition.
            InitializeComponent();
            ViewModelBinder.BindViewModel<AgendaCatalogPageViewModel>(this, false);
            Messenger.Default.Register<ScrollToPositionMessage>(this, ScrollToNowPosition);
        }

        public async void ScrollToNowPosition(ScrollToPositionMessage message)
        {
            //Hold for layouts to finish
            await Task.Delay(200);

            // The list holds the agenda items themselves, grouped by day.
            AgendaList.ScrollTo(message.Item, message.Group, message.Position, message.Animate);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(AgendaPage));
            AgendaList = this.FindByName<ListView>("AgendaList");
        }
    }
}
