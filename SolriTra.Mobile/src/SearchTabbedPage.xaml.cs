/*
 * A tabbed search page that opens on the tab the caller asks for. The constructor loads the XAML
 * children, binds the view model and stores the requested tab type. OnAppearing later selects the
 * first child page whose exact type matches that tab.
 */
using System.Linq;
using Punchclock;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class SearchTabbedPage : TabbedPage
    {
        private readonly SearchPageType StartTabType;

        public SearchTabbedPage(SearchPageType startTabType)
        {
            InitializeComponent();
            ViewModelBinder.BindViewModel<SearchTabbedPageViewModel>(this);
            StartTabType = startTabType;
        }


        /// <summary>
        /// This runs on every appearance, so the requested tab is reselected each time and
        /// overrides the user's last choice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Any other enum value leaves the selection alone. A missing tab, or one only matching
            // by subclass, passes null to SelectedItem.
            switch(StartTabType)
            {
                case SearchPageType.Attendees:
                    SelectedItem = Children.FirstOrDefault(child => child.GetType() == typeof(AttendeesSearchTabPage));
                    break;
                case SearchPageType.Exhibitors:
                    SelectedItem = Children.FirstOrDefault(child => child.GetType() == typeof(ExhibitorsSearchTabPage));
                    break;
                case SearchPageType.Sessions:
                    SelectedItem = Children.FirstOrDefault(child => child.GetType() == typeof(ScheduleSearchTabPage));
                    break;
                case SearchPageType.Places:
                    SelectedItem = Children.FirstOrDefault(child => child.GetType() == typeof(PlacesSearchTabPage));
                    break;
            }

        }
    }
}
