/*
 * Tests the Android implementations of logging, analytics reporting and a sectioned list adapter.
 * Bootstrap initializes analytics with a tracking id and registers a log utility and the analytics
 * reporter in a fresh container. The log test captures the console and checks the crash reporter's
 * sent list. The analytics test reads the hits recorded by the newest tracker. The adapter test
 * maps flat list positions onto section headers and rows.
 */
using System;
using System.IO;
using System.Linq;
using Albevo.Mobile.Droid;
using Albevo.Mobile.Utility;
using Albevo.Mobile.Utility.Droid;
using Android.App;
using Android.Gms.Analytics;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Ioc;
using Mindscape.Raygun4Net;
using Xunit;

namespace SolriTra.Tests.Droid
{
    /// <summary>In the server tests' collection: AnalyticsUtility's tracker is static state that the app's start also sets, so these do not run beside it.</summary>
    [Collection(ServerFixture.Collection)]
    public class DroidTests
    {
        /// <summary>002's services, registered as 004's Bootstrap.Run registers them.</summary>
        static SimpleIoc Bootstrap()
        {
            // Init runs first on every call, and the analytics test takes the newest tracker after
            // it, so it expects this call's tracker to be last in the list.
            AnalyticsUtility.Init("UA-XXXXXXXX-X");
            var ioc = new SimpleIoc();
            ioc.Register<ILogUtility>(() => new LogUtility());
            ioc.Register<IReportUtility, AnalyticsUtility>();
            return ioc;
        }

        [Fact]
        public void LoggedErrorReachesCrashReporterAndConsole()
        {
            RaygunClient.Attach("key");
            var console = new StringWriter();
            var old = Console.Out;
            // Console output is captured into a string. The finally block restores the previous
            // writer even if Error throws, so later tests write to the real console.
            Console.SetOut(TextWriter.Synchronized(console));
            try { Bootstrap().GetInstance<ILogUtility>().Error(new InvalidOperationException("boom"), "Sync of {0} failed", "agenda"); }
            finally { Console.SetOut(old); }
            // The console carries the formatted message and then, on the next line, the exception
            // text starting with its type name.
            Assert.Contains("[Error] Sync of agenda failed" + Environment.NewLine + "System.InvalidOperationException: boom", console.ToString());
            // Exactly one report is sent: its message has the level prefix, and its inner
            // exception is the original one.
            var report = Assert.Single(RaygunClient.Current.Sent);
            Assert.Equal("[Error] Sync of agenda failed", report.Message);
            Assert.Equal("boom", report.InnerException.Message);
        }

        [Fact]
        public void ScreenViewAndEventReachTrackerWithTheirCustomDimension()
        {
            var reporter = Bootstrap().GetInstance<IReportUtility>();
            var tracker = GoogleAnalytics.GetInstance(Application.Context).Trackers.Last();
            // Custom dimension 1 on the screen view is sent as &cd1, while &cd holds the screen
            // name.
            reporter.ScreenView("Agenda", customDimension: true, customDimensionIndex: 1, customDimensionValue: "attendee");
            reporter.Event("Session", "Add", "S1", 0, customDimension: true, customDimensionIndex: 2, customDimensionValue: "track A");
            // An event with only a value sends &ev of 4 and carries no dimension over from the
            // call before. The earlier event, with value 0, sends no &ev at all.
            reporter.Event("Session", "Remove", value: 4);
            // The hits are recorded in call order, at indexes 0, 1 and 2, and &tid is the id given
            // to Init.
            Assert.Equal("UA-XXXXXXXX-X|screenview|Agenda|attendee", string.Join("|", tracker.Sent[0]["&tid"], tracker.Sent[0]["&t"], tracker.Sent[0]["&cd"], tracker.Sent[0]["&cd1"]));
            Assert.Equal("event|Session|Add|S1|track A", string.Join("|", new[] { "&t", "&ec", "&ea", "&el", "&cd2" }.Select(k => tracker.Sent[1][k])));
            Assert.False(tracker.Sent[1].ContainsKey("&ev") || tracker.Sent[1].ContainsKey("&cd1"));
            Assert.Equal("4", tracker.Sent[2]["&ev"]);
            Assert.DoesNotContain("&cd2", tracker.Sent[2].Keys);
        }

        /// <summary>
        /// A test row adapter: the view type cycles through position modulo types, the ids are the
        /// positions, and every view is a new TextView showing the item.
        /// </summary>
        class Rows : BaseAdapter
        {
            readonly string[] items;
            readonly int types;
            public Rows(int types, params string[] items) { this.types = types; this.items = items; }
            public override int Count => items.Length;
            public override int ViewTypeCount => types;
            public override int GetItemViewType(int position) => position % types;
            public override Java.Lang.Object GetItem(int position) => items[position];
            public override long GetItemId(int position) => position;
            public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(Application.Context) { Text = items[position] };
        }

        [Fact]
        public void SectionedAdapterMapsPositionsToSectionsAndRows()
        {
            var adapter = new SectionedBaseAdapter(Application.Context);
            adapter.AddSection("A", new Rows(2, "a0", "a1", "a2"));
            adapter.AddSection("B", new Rows(1));
            adapter.AddSection("C", new Rows(1, "c0", "c1"));
            var positions = Enumerable.Range(0, adapter.Count + 1);
            // Section A has three rows, B has none and C has two, so the flat positions are: 0
            // header A, 1 to 3 a0 to a2, 4 header B, 5 header C, 6 and 7 c0 and c1. Position 8 is
            // past Count and gives -1 from every method.
            Assert.Equal(new[] { 0, 0, 0, 0, 1, 2, 2, 2, -1 }, positions.Select(adapter.GetSection));
            Assert.Equal(new[] { -1, 0, 1, 2, -1, -1, 0, 1, -1 }, positions.Select(adapter.GetRealPosition));
            // Headers use type 0, and each section's types are shifted past the types before it.
            // A's 0 and 1 become 1 and 2, B takes 3, and C's 0 becomes 4, so ViewTypeCount is 1 +
            // 2 + 1 + 1 = 5.
            Assert.Equal(new[] { 0, 1, 2, 1, 0, 0, 4, 4, -1 }, positions.Select(adapter.GetItemViewType));
            Assert.Equal(5, adapter.ViewTypeCount);
            // A header position has no item, so GetItem returns null, while position 7 maps to row
            // 1 of C.
            Assert.Null(adapter.GetItem(4));
            Assert.Equal("c1", adapter.GetItem(7).ToString());
            // The view at position 5, a header, shows the section title. The row at position 3
            // comes back as its section's TextView even though a LinearLayout was offered as
            // convertView.
            Assert.Equal("C", ((TextView)adapter.GetView(5, null, null)).Text);
            Assert.Equal("a2", ((TextView)adapter.GetView(3, new LinearLayout(Application.Context), null)).Text);
        }
    }
}
