using System.Collections.Generic;
using Android.App;
using Android.Gms.Analytics;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Albevo.Mobile.Core;
using Debug = System.Diagnostics.Debug;
using Java.Util;

namespace Albevo.Mobile.Droid
{
	public class AnalyticsUtility : ReportUtilityBase
	{
		private int customDimensionIndex;
		private string customDimensionValue;

		public static class Trackers
		{
			public const string Default = "AppTracker";
		}

		public AnalyticsUtility ()
		{
		}

		public Tracker GetTracker(string trackerName)
		{
			Tracker tracker;
			// An unknown name returns null, and the Log methods would then throw when they use the
			// tracker.
			trackers.TryGetValue (trackerName, out tracker);
			return tracker;
		}
			
		public static void Init(string trackingId)
		{
			Init (Trackers.Default, trackingId);
		}

		public static void Init(string trackerName, string trackingId)
		{
			// Init runs on static state, so the last tracker that was initialised becomes the one
			// all hits go to.
			var analytics = GoogleAnalytics.GetInstance(Application.Context);
			var tracker = analytics.NewTracker (trackingId);
			trackers [trackerName] = tracker;
			currentTracker = trackerName;
		}
			
		protected override void LogReport(string msg, params object[] args)
		{
		}

		protected override void LogScreenView(string screenName)
        {
			var tracker = GetTracker (currentTracker);
			tracker.SetScreenName (screenName);
			var screenViewBuilder = new HitBuilders.ScreenViewBuilder ();
			setCurrentCustomDimension (screenViewBuilder);
			tracker.Send (screenViewBuilder.Build ());
        }


		protected override void LogView(string viewName)
		{
			LogScreenView (viewName);
		}
			
		/// <summary>
		/// Logs an event for tracking with additional detail.
		/// </summary>
		/// <param name="category">Specifies the event category. Must not be empty.</param>
		/// <param name="action">Specifies the event action. Must not be empty.</param>
		/// <param name="label">Specifies the event label. When present, it must not be empty.</param>
		/// <param name="value">Specifies the event value. Values must be non-negative.</param>
        protected override void LogEvent(string category, string action, string label = null, int value = 0)
        {
			var tracker = GetTracker (currentTracker);
			var eventBuilder = new HitBuilders.EventBuilder ().SetCategory (category).SetAction (action); 

			if(label != null) {
				eventBuilder.SetLabel (label);
			}

			// A value of 0 is never sent, so a hit cannot tell a real zero apart from no value.
			if(value != 0) {
				eventBuilder.SetValue (value);
			}

			this.setCurrentCustomDimension (eventBuilder);

			// this is what actually sends the parameters into google analytics
			tracker.Send (eventBuilder.Build ());
        }


		protected override void LogSocial(string network, string action, string target = null)
        {
			var tracker = GetTracker (currentTracker);

			var socialBuilder = new HitBuilders.SocialBuilder ().SetNetwork (network).SetAction (action); 

			if(target != null) {
				socialBuilder.SetTarget (target);
			}

			this.setCurrentCustomDimension (socialBuilder);

			// this is what actually sends the parameters into google analytics
			tracker.Send (socialBuilder.Build ());
        }

		/// <summary>
		/// Only one pending dimension is held at a time, and a later call replaces an earlier one
		/// that has not been sent.
		/// </summary>
		protected override void SetCustomDimension(uint index, string value)
		{
			customDimensionIndex = (int)index;
			customDimensionValue = value;
		}
			
		private void setCurrentCustomDimension(HitBuilders.HitBuilder builder)
		{
			// set custom dimension if custom dimension property has been set
			if(customDimensionIndex != 0) {
				builder.SetCustomDimension (customDimensionIndex, customDimensionValue);
				customDimensionIndex = 0;
				customDimensionValue = null;
			}
		}
			
		private static Dictionary<string, Tracker> trackers = new Dictionary<string, Tracker> ();
		private static string currentTracker;
	}
}
