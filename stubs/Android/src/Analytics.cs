// Stands in for Google Analytics for Android (Xamarin.GooglePlayServices.Analytics): trackers record and log the hits they send.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics Instance = new GoogleAnalytics();
        public static GoogleAnalytics GetInstance(Context context) => Instance;
        /// <summary>
        /// This list is not in the real GoogleAnalytics class. It lets the host see every tracker
        /// that NewTracker has made.
        /// </summary>
        public List<Tracker> Trackers { get; } = new List<Tracker>();
        public Tracker NewTracker(string trackingId) { var t = new Tracker(trackingId); Trackers.Add(t); return t; }
    }

    /// <summary>Hits use the Measurement Protocol's parameter names (&amp;t, &amp;cd, &amp;ec, ...).</summary>
    public class Tracker : Java.Lang.Object
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        internal Tracker(string trackingId) { fields["&tid"] = trackingId; }
        /// <summary>
        /// This list is not a member of the real Tracker. The host reads the merged hits here.
        /// </summary>
        public List<IDictionary<string, string>> Sent { get; } = new List<IDictionary<string, string>>();
        public void SetScreenName(string screenName) { fields["&cd"] = screenName; }
        public void Send(IDictionary<string, string> parameters)
        {
            var hit = fields.Concat(parameters).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.Last().Value);
            Sent.Add(hit);
            Console.WriteLine("Analytics hit: " + string.Join(" ", hit.Select(p => p.Key + "=" + p.Value)));
        }
    }

    public class HitBuilders : Java.Lang.Object
    {
        public class HitBuilder : Java.Lang.Object
        {
            protected readonly Dictionary<string, string> Params = new Dictionary<string, string>();
            protected HitBuilder(string type) { Params["&t"] = type; }
            public Java.Lang.Object SetCustomDimension(int index, string dimension) { Params["&cd" + index] = dimension; return this; }
            public IDictionary<string, string> Build() => new Dictionary<string, string>(Params);
            protected T Set<T>(string key, string value) where T : HitBuilder { Params[key] = value; return (T)this; }
        }

        public class ScreenViewBuilder : HitBuilder { public ScreenViewBuilder() : base("screenview") { } }

        public class EventBuilder : HitBuilder
        {
            public EventBuilder() : base("event") { }
            public EventBuilder SetCategory(string category) => Set<EventBuilder>("&ec", category);
            public EventBuilder SetAction(string action) => Set<EventBuilder>("&ea", action);
            public EventBuilder SetLabel(string label) => Set<EventBuilder>("&el", label);
            public EventBuilder SetValue(long value) => Set<EventBuilder>("&ev", value.ToString());
        }

        public class SocialBuilder : HitBuilder
        {
            public SocialBuilder() : base("social") { }
            public SocialBuilder SetNetwork(string network) => Set<SocialBuilder>("&sn", network);
            public SocialBuilder SetAction(string action) => Set<SocialBuilder>("&sa", action);
            public SocialBuilder SetTarget(string target) => Set<SocialBuilder>("&st", target);
        }
    }
}
