/*
 * Holds the side menu for the master-detail shell. It builds a fixed, ordered list of entries,
 * each pairing a label with a page key. When navigation starts, the overridden OnNavigating logs
 * the key and stores it in CurrentPageKey, so the view can highlight the chosen entry.
 */
using System.Collections.ObjectModel;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Side menu of MainMasterDetailPage: one entry per master-detail page key, opened through
    /// NavigateCommand; CurrentPageKey marks the entry last chosen.
    /// </summary>
    public class MainMenuViewModel : BasePageViewModel
    {
        /// <summary>
        /// The starting value matches the first entry, so "My Conference" is marked before any
        /// navigation has happened.
        /// </summary>
        string currentPageKey = "MyConferencePage";

        public MainMenuViewModel(ViewModelCommonServices services) : base(services)
        {
            Title = "Menu";
            // The list order is the display order. The second argument of each entry is the key
            // used when that entry is chosen.
            MenuItems = new ObservableCollection<MenuItem>
            {
                MenuItem.Create("My Conference", "MyConferencePage"),
                MenuItem.Create("Schedule", "SchedulePage"),
                MenuItem.Create("My Calendar", "MyCalendarPage"),
                MenuItem.Create("People", "PeoplePage"),
                MenuItem.Create("Places", "PlacesPage"),
                MenuItem.Create("Sponsors & Exhibitors", "SponsorsAndExhibitors"),
                MenuItem.Create("Messages", "MessagesPage"),
                MenuItem.Create("Evaluations", "EvaluationsPage"),
                MenuItem.Create("My Documents", "MyDocuments"),
                MenuItem.Create("Settings", "SettingsPage")
            };
        }

        public ObservableCollection<MenuItem> MenuItems { get; private set; }

        public string CurrentPageKey
        {
            get { return currentPageKey; }
            // MvvmLight's Set raises PropertyChanged only when the new key differs from the stored
            // one.
            set { Set(() => CurrentPageKey, ref currentPageKey, value); }
        }

        /// <summary>
        /// Receives the key of the page being opened. It logs the key first and then records it as
        /// current.
        /// </summary>
        protected override void OnNavigating(string pageKey)
        {
            LogEvent("Menu", EventActions.Click, EventLabels.NavigateTo + pageKey);
            CurrentPageKey = pageKey;
        }
    }
}
