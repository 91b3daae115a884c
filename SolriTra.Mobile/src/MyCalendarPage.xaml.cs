/*
 * Tabbed page that loads its layout from the registered MyCalendarPage.xaml resource, then calls
 * BindViewModel with CalendarPageViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.MyCalendarPage.xaml", "MyCalendarPage.xaml", typeof(SolriTra.Mobile.MyCalendarPage))]

namespace SolriTra.Mobile {
    public class MyCalendarPage : TabbedPage {
        public MyCalendarPage() {
            InitializeComponent();

            // Runs after InitializeComponent, so the XAML layout already exists when BindViewModel
            // is called.
            this.BindViewModel<CalendarPageViewModel>();
        }

        private void InitializeComponent() {
            this.LoadFromXaml(typeof(MyCalendarPage));
        }
    }
}
