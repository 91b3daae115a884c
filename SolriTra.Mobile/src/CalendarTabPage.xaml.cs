/*
 * Listens on the MVVM Light default messenger for scroll requests and scrolls this page's session
 * list to the requested item after a short delay.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public partial class CalendarTabPage : ContentPage
    {
        public CalendarTabPage()
        {
            InitializeComponent();
            // Register listener
            Messenger.Default.Register<ScrollToPositionMessage>(this, ScrollToNowPosition);
        }

        public async void ScrollToNowPosition(ScrollToPositionMessage message)
        {
            // Reference comparison with the binding context, so only the page bound to
            // message.Target scrolls.
            if (message.Target == BindingContext)
            {
                await Task.Delay(200);
                MySessionDayList.ScrollTo(message.Item, message.Position, message.Animate);
            }
        }
	}
}
