using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Albevo.Mobile.Domain.State;
using Android.OS;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using SolriTra.Host;
using SolriTra.Mobile;
using SolriTra.Mobile.Droid;
using SolriTra.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SolriTra.Tests.Jobs
{
    /// <summary>
    /// The app as the start command runs it (the host launches MainActivity and runs the main loop) against the server stand-in,
    /// one app per test run; tests drive it on the main loop through its pages. Use it from [Collection(ServerFixture.Collection)] classes.
    /// </summary>
    public static class AppHarness
    {
        public static ServerFixture Server { get; private set; }
        static Application app;
        static string user;

        /// <summary>Launches the app once per run as a fresh install (its files in a new home folder) and waits for the welcome page.</summary>
        public static void StartApp(ServerFixture server)
        {
            Server = server;
            if (app != null && Application.Current == app) return;
            Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "solritra-app-" + Guid.NewGuid().ToString("N"))).FullName);
            Restart();
            Show<WelcomePage>();
        }

        /// <summary>Launches MainActivity again over the app's files, as a new process would: SimpleIoc and the messenger start empty.</summary>
        public static void Restart()
        {
            // The old process's memory goes with it: its timers (AppHub's loop) find no registrant to load for.
            // Its queued loads finish first, so none maps (and fetches a configuration) after that.
            if (SimpleIoc.Default.IsRegistered<SolriTra.Mobile.Framework.ApiDataLoader>())
            {
                Task queue = null;
                Run(() => queue = Get<SolriTra.Mobile.Framework.ApiDataLoader>().CheckAndClearBackgroundQueue());
                Until(() => queue.IsCompleted);
            }
            if (SimpleIoc.Default.IsRegistered<IModelState<Configuration>>()) Get<IModelState<Configuration>>().Current = null;
            SimpleIoc.Default.Reset();
            Messenger.Reset();
            AndroidHost.Launch(typeof(MainActivity).Assembly);
            app = Application.Current;
        }

        public static T Get<T>() => SimpleIoc.Default.GetInstance<T>();

        /// <summary>Runs the main loop until done() holds; false after the timeout.</summary>
        public static bool Until(Func<bool> done, double seconds = 30) => AndroidHost.Run(done, TimeSpan.FromSeconds(seconds));

        public static void Wait(Func<bool> done, string what, double seconds = 30) =>
            Assert.True(Until(done, seconds), $"waited for {what}; on screen: {Shown?.GetType().Name}, dialogs: {string.Join(" | ", Dialogs.Select(d => d.Title + ": " + d.Message))}");

        /// <summary>The page on screen (top modal, else the detail's current page, else MainPage).</summary>
        public static Page Shown => AndroidHost.ShownPage();

        public static T Show<T>() where T : Page { Wait(() => Shown is T, typeof(T).Name); return (T)Shown; }

        /// <summary>The view model of the page on screen, once it is a T.</summary>
        public static T ViewModel<T>() where T : class { Wait(() => Shown?.BindingContext is T, typeof(T).Name); return (T)Shown.BindingContext; }

        /// <summary>Runs action on the main thread (as a touch does), then what it posted that is due.</summary>
        public static void Run(Action action) { Looper.MainLooper.Run(action); Looper.MainLooper.Pump(); }

        public static void Run(ICommand command, object parameter = null) => Run(() => command.Execute(parameter));

        /// <summary>Awaits task on the main loop (for mediator calls whose continuations need it).</summary>
        public static T Await<T>(Func<Task<T>> task) { Task<T> t = null; Run(() => t = task()); Wait(() => t.IsCompleted, "a task"); return t.Result; }

        /// <summary>Visible elements under root, root first.</summary>
        public static IEnumerable<Element> Tree(Element root) => root is VisualElement v && !v.IsVisible ? Enumerable.Empty<Element>()
            : new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Tree));

        /// <summary>The texts of the visible labels and buttons on the page on screen (or under root).</summary>
        public static List<string> Texts(Element root = null) =>
            Tree(root ?? Shown).Select(e => e is Label l ? l.Text : (e as Button)?.Text).Where(t => t != null).ToList();

        /// <summary>Taps what shows text on the page on screen (or under root): a toolbar item, a button, or a view with a tap gesture holding that label.</summary>
        public static void Tap(string text, Element root = null)
        {
            root = root ?? Shown;
            Wait(() => Tappable(root, text) != null, "something to tap showing \"" + text + "\"");
            Run(Tappable(root, text));
        }

        static Action Tappable(Element root, string text)
        {
            if (root is Page page && page.ToolbarItems.FirstOrDefault(t => t.Text == text && t.IsEnabled) is ToolbarItem item) return ((IMenuItemController)item).Activate;
            if (Tree(root).OfType<Button>().FirstOrDefault(b => b.Text == text && b.IsEnabled) is Button button) return ((IButtonController)button).SendClicked;
            var view = Tree(root).OfType<View>().FirstOrDefault(x => x.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && Tree(x).OfType<Label>().Any(l => l.Text == text));
            return view == null ? null : (Action)(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));
        }

        /// <summary>Alerts and action sheets on screen, oldest first.</summary>
        public static IReadOnlyList<AlertDialogs.Dialog> Dialogs => AlertDialogs.Shown;

        /// <summary>Waits for the dialog titled title and presses button on it; returns its message.</summary>
        public static string Answer(string title, string button)
        {
            Wait(() => Dialogs.Any(d => d.Title == title), "dialog " + title);
            var dialog = Dialogs.First(d => d.Title == title);
            Run(() => dialog.Press(button));
            return dialog.Message;
        }

        public static void Credentials(string userName, string password)
        {
            Environment.SetEnvironmentVariable("SOLRITRA_USER", userName);
            Environment.SetEnvironmentVariable("SOLRITRA_PASSWORD", password);
        }

        /// <summary>Signs in as a seeded user (password solar-name) through the welcome page's button, signing out first when another is in; returns on home once AppHub's start-up load is done.</summary>
        public static void SignIn(string name)
        {
            if (!(Application.Current.MainPage is WelcomePage) && user == name) { Home(); return; }
            SignOut();
            Credentials(name, "solar-" + name);
            Tap("Sign In");
            Loaded();
            user = name;
        }

        /// <summary>Signs in and waits for the loads sign-in queued in the background (sessions, speakers, the directory...), as a user browsing later would.</summary>
        public static void SignedIn(string name)
        {
            SignIn(name);
            Await(() => Get<SolriTra.Mobile.Framework.ApiDataLoader>().CheckAndClearBackgroundQueue());
        }

        /// <summary>For each later change of source's property, what value gives at that moment.</summary>
        public static List<T> Recorded<T>(System.ComponentModel.INotifyPropertyChanged source, string property, Func<T> value)
        {
            var seen = new List<T>();
            source.PropertyChanged += (s, e) => { if (e.PropertyName == property) seen.Add(value()); };
            return seen;
        }

        /// <summary>For each later change of source's property, whether it was raised on the main thread.</summary>
        public static List<bool> RaisedOnMainThread(System.ComponentModel.INotifyPropertyChanged source, string property) =>
            Recorded(source, property, () => Looper.MainLooper.IsCurrentThread);

        /// <summary>Runs action while the server refuses the app's API calls, as it does when the conference's API key has changed.</summary>
        public static void ServerRefuses(Action action)
        {
            var configuration = Get<IModelState<Configuration>>().Current;
            var key = configuration.ApiKey;
            configuration.ApiKey = "outdated";
            try { action(); } finally { configuration.ApiKey = key; }
        }

        /// <summary>Waits for home and for AppHub's start-up load (its debug alert tells when it is done; it is dismissed).</summary>
        public static void Loaded()
        {
            Show<MyConferencePage>();
#if DEBUG
            Answer("Debug", "OK");
#endif
        }

        /// <summary>Logs out from the settings page, answering its confirmation; ends on the welcome page.</summary>
        public static void SignOut()
        {
            CloseModals();
            if (Application.Current.MainPage is WelcomePage) return;
            Menu("Settings");
            Show<SettingsPage>();
            Tap("Log Out");
            Answer("Log Out", "Yes");
            Show<WelcomePage>();
        }

        /// <summary>Closes modal pages and taps the side menu's entry.</summary>
        public static void Menu(string title)
        {
            CloseModals();
            Tap(title, ((MasterDetailPage)Application.Current.MainPage).Master);
        }

        public static void CloseModals()
        {
            while (Application.Current.MainPage.Navigation.ModalStack.Count > 0) Run(() => Application.Current.MainPage.Navigation.PopModalAsync());
        }

        public static MyConferencePage Home() { Menu("My Conference"); return Show<MyConferencePage>(); }

        /// <summary>The rows of the filter page on screen.</summary>
        public static TableRoot FilterTable() => ((FilterPage)Shown).FindByName<TableView>("FilterTableView").Root;

        /// <summary>Opens the filters of the page on screen and waits for their switches.</summary>
        public static void OpenFilters()
        {
            Tap("Filter");
            Wait(() => Shown is FilterPage && FilterTable().Count > 0, "filters");
        }

        /// <summary>Turns on the filter switch labelled text, as a finger does: the switch shows, then is turned on.</summary>
        public static void ToggleFilter(string text)
        {
            var cell = FilterTable().SelectMany(s => s).OfType<FilterSwitchCell>().First(c => ((FilterCellViewModel)c.BindingContext).Text == text);
            Run(() => { cell.SendAppearing(); Tree(cell.View).OfType<Switch>().First().IsToggled = true; });
        }
    }
}
