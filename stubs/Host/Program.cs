// Stands in for the Android host (launcher and activity thread): starts the MainLauncher activity, keeps the main loop going, prints each page shown.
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

        /// <summary>The page on screen: the top modal page, else MainPage, down through flyout details and navigation or tab containers.</summary>
        public static Page ShownPage()
        {
            var main = Application.Current?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                var inner = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
                if (inner == null) return page;
                page = inner;
            }
        }

        static void Report()
        {
            var page = ShownPage();
            if (page == null || page == ShownPages.LastOrDefault()) return;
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
