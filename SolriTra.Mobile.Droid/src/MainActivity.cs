/*
 * Starts the Android app. The launcher activity runs Bootstrap.Run, records screen metrics on App,
 * initializes Xamarin.Forms, begins opening the local SQLite database, sets up the push messaging
 * service and then loads the shared App. GetActionBar restyles the platform's action bar title and
 * subtitle views and returns the activity's action bar.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Albevo.Mobile.Core;
using Albevo.Mobile.Domain;
using GalaSoft.MvvmLight.Ioc;
using SQLite.Net;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using Xamarin.Forms.Platform.Android;

namespace SolriTra.Mobile.Droid
{
    /// <summary>
    /// Because orientation and screen size changes are listed, the activity is not recreated on
    /// rotation, so OnCreate does not run again.
    /// </summary>
    [Activity(Label = "VALBEZA Live 2015", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher", MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsApplicationActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Bootstrap.Run();
            // Width and height are raw pixels, and Density is the scale factor between pixels and
            // density-independent units.
            App.Density = Resources.DisplayMetrics.Density;
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels;
            App.ScreenHeight = Resources.DisplayMetrics.HeightPixels;
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // CreateDB is async void, so OnCreate goes on to LoadApplication without waiting for
            // the database to finish opening.
            CreateDB();
            SolriTraGcmService.Initialize(this);
            SolriTraGcmService.Register(this);

            LoadApplication(new App());
        }

        public ActionBar GetActionBar()
        {
            // get the id for the action bar title and change its color
            int titleId = Resources.GetIdentifier("action_bar_title", "id", "android");
            // An unknown resource name gives id 0 and no view, and the as-cast gives null for a
            // view that is not a TextView; either way styling is skipped.
            var title = FindViewById(titleId) as Android.Widget.TextView;
            if (title != null)
            {
                title.SetTextColor(Android.Graphics.Color.White);
                title.SetPadding(20, 0, 0, 0);
            }

            // get the id for the action bar subtitle and change its color
            int subtitleId = Resources.GetIdentifier("action_bar_subtitle", "id", "android");
            var subtitle = FindViewById(subtitleId) as Android.Widget.TextView;
            if (subtitle != null)
            {
                subtitle.SetTextColor(Android.Graphics.Color.ParseColor("#A3A9AB"));
                subtitle.SetPadding(20, 0, 0, 0);
                subtitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            }

            return ActionBar;
        }

        public async void CreateDB()
        {
            string databasePath = DatabaseAccessHelper.GetLocalFilePath("SolriTra.db");

            var database = SimpleIoc.Default.GetInstance<DatabaseMediator>();
            await database.InitAsync(databasePath, new SQLitePlatformAndroid(), new[] { typeof(Program) });
        }

    }
}
