// Stands in for the Android host (launcher and activity thread): starts the MainLauncher activity, keeps the main loop going, shows (appearing) and prints each page shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace SolriTra.Host
{
    public static class AndroidHost
    {
        /// <summary>Each page the app showed, in order (opened URIs and started activities are logged by the Android stand-in).</summary>
        public static List<Page> ShownPages { get; } = new List<Page>();

        /// <summary>Creates the app's [Activity(MainLauncher = true)] activity and runs OnCreate, OnStart and OnResume on the calling thread, the main thread.</summary>
        public static Activity Launch(Assembly app)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Create();
            void Tick() { Report(); Looper.MainLooper.PostDelayed(Tick, TimeSpan.FromMilliseconds(100)); }
            Tick();
            return activity;
        }

        /// <summary>Runs the main loop until done() holds (true) or the timeout passes (false).</summary>
        public static bool Run(Func<bool> done, TimeSpan timeout) => Looper.MainLooper.RunUntil(() => { Report(); return done(); }, timeout);

        /// <summary>The pages on screen, outermost first: the top modal page, else MainPage, down through flyout details and navigation or tab containers.</summary>
        static List<Page> OnScreen()
        {
            var main = Application.Current?.MainPage;
            var pages = new List<Page>();
            for (var page = main?.Navigation.ModalStack.LastOrDefault() ?? main; page != null; page = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage)
                pages.Add(page);
            return pages;
        }

        /// <summary>The page on screen, the innermost of OnScreen.</summary>
        public static Page ShownPage() => OnScreen().LastOrDefault();

        static List<Page> onScreen = new List<Page>();

        static void Report()
        {
            var pages = OnScreen();
            var page = pages.LastOrDefault();
            if (page == null || page == ShownPages.LastOrDefault()) return;
            // As the platform's page renderers do when pages cover or uncover others: the pages that left disappear (inner
            // first), the new ones appear (outer first; a new container passes it on to its current child itself).
            foreach (var gone in Enumerable.Reverse(onScreen).Except(pages)) gone.SendDisappearing();
            for (var i = 0; i < pages.Count; i++)
                if (!onScreen.Contains(pages[i]) && !(i > 0 && !onScreen.Contains(pages[i - 1]) && pages[i - 1] is IPageContainer<Page>)) pages[i].SendAppearing();
            onScreen = pages;
            ShownPages.Add(page);
            Console.WriteLine($"Page: {page.GetType().FullName} \"{page.Title}\"");
        }

        /// <summary>Args: [seconds to run]; without it the app runs until the process is stopped.</summary>
        static void Main(string[] args)
        {
            Launch(Assembly.Load("SolriTra.Mobile.Droid"));
            Run(() => false, args.Length > 0 ? TimeSpan.FromSeconds(double.Parse(args[0])) : TimeSpan.FromDays(365));
        }
    }
}
