/*
 * Android side of INativeServices, registered as a Xamarin.Forms dependency, with its actions
 * started from Forms.Context. It opens another app or its store listing, opens URIs, copies agenda
 * sessions into the device calendar through the calendar content provider, switches GCM push
 * registration on or off, and compares the Android release string with a requested version.
 * AddMyCalendarToNativeCalendar relies on GetDateTimeMS to turn each session time into epoch
 * milliseconds.
 */
using Xamarin.Forms;
using Android.Provider;
using Android.Content;
using System.Collections.Generic;
using System;
using SolriTra.Mobile.Droid;
using Gcm;

[assembly: Dependency(typeof(SolriTra.Mobile.Droid.NativeServices))]
namespace SolriTra.Mobile.Droid
{
    public class NativeServices :INativeServices
    {
        public NativeServices()
        {
        }

		public void OpenOneNote()
		{
			// The package manager returns null when the package has no launch intent; the store
			// details page for the same package is opened instead.
			Intent launchIntent = Xamarin.Forms.Forms.Context.PackageManager.GetLaunchIntentForPackage("com.microsoft.office.onenote");

			if (launchIntent == null)
			{
				launchIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.microsoft.office.onenote"));
			}

			Xamarin.Forms.Forms.Context.StartActivity(launchIntent);
		}

	  

		public  void ExportCalendarFromURL(string url)
		{
			Device.OpenUri(new Uri(url));
		}


		public void AddMyCalendarToNativeCalendar(List<Agenda> agenda)
		{
			long calID =0;

			string[] projection = new string[] {
				"_id", 
				"account_name",
				"calendar_displayName",
				"ownerAccount"
			};

			Android.Database.ICursor cursor = null;

			// The selection 1=1 matches every calendar row.
			cursor = Xamarin.Forms.Forms.Context.ContentResolver.Query(CalendarContract.Calendars.ContentUri, projection, "(1=1)", new string[]{}, null);

			// calID ends as the _id of the last row returned, or stays 0 when there are none.
			while (cursor.MoveToNext())
			{
				long _id = 0;
				string calName = null;

				_id = cursor.GetLong(0);
				calName = cursor.GetString(2);

				calID = _id;
			}
			cursor.Close();

			foreach (var session in agenda)
			{
				// Sessions whose start or finish year is 2000 or earlier are skipped, which
				// excludes default DateTime values with year 1.
				if (session.Start.Year > 2000)
				{
					if (session.Finish.Year > 2000)
					{
						ContentValues eventValues = new ContentValues();
						// Seconds and smaller parts of the session times are dropped by
						// GetDateTimeMS.
						eventValues.Put("dtstart", GetDateTimeMS(session.Start.Year, session.Start.Month, session.Start.Day, session.Start.Hour, session.Start.Minute));
						eventValues.Put("dtend", GetDateTimeMS(session.Finish.Year , session.Finish.Month , session.Finish.Day , session.Finish.Hour , session.Finish.Minute));
						eventValues.Put("title", session.Title);
						eventValues.Put("description", session.Description);
						eventValues.Put("calendar_id", calID);
						eventValues.Put("eventTimezone", "utc");

						Xamarin.Forms.Forms.Context.ContentResolver.Insert(CalendarContract.Events.ContentUri, eventValues);
					}
				}
			}


		}


		/// <summary>
		/// Builds epoch milliseconds in the device time zone, on the minute.
		/// </summary>
		private long GetDateTimeMS(int yr, int month, int day, int hr, int min)
		{
			Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);

			c.Set(Java.Util.CalendarField.DayOfMonth, day);
			c.Set(Java.Util.CalendarField.HourOfDay, hr);
			c.Set(Java.Util.CalendarField.Minute, min);
			c.Set(Java.Util.CalendarField.Second, 0);
			c.Set(Java.Util.CalendarField.Millisecond, 0);
			// java calendar months are zero based
			c.Set(Java.Util.CalendarField.Month, month - 1);
			c.Set(Java.Util.CalendarField.Year, yr);
            
			return c.TimeInMillis;
        }

        public bool LaunchUriAsync(Uri uri)
        {
            Device.OpenUri(uri);
            return true;
        }

        public bool TogglePushNotifications(bool enable)
        {
            // Check to ensure everything's set up right
            try
            {
                // Enabling initialises and then registers the GCM service and returns true;
                // disabling unregisters and falls through to false, as does any exception, which
                // is only written to the console.
                if (enable)
                {
                    SolriTraGcmService.Initialize(Forms.Context);
                    SolriTraGcmService.Register(Forms.Context);
					return true;

                }
                else
                {
                    GcmClient.UnRegister(Forms.Context);
                }
            }
            catch (Exception ex)
            {
				Console.WriteLine("Error Toggling Push Notifications: {0}",ex.Message);
            }

            return false;
        }

        /// <summary>
        /// True when the device's Android version is major.minor or later.
        /// </summary>
        public bool CheckSystemVersion(int major, int minor)
        {
            var release = Android.OS.Build.VERSION.Release.Split('.');
            // A release without a dot gets minor 0; for release 8.1, CheckSystemVersion(8, 0) and
            // (7, 3) are true and (8, 2) is false.
            int releaseMajor = int.Parse(release[0]), releaseMinor = release.Length > 1 ? int.Parse(release[1]) : 0;
            return releaseMajor > major || (releaseMajor == major && releaseMinor >= minor);
        }
    }
}
