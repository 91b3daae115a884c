using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolriTra.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    [Collection(ServerFixture.Collection)]
    public class ExpoJobsTests
    {
        readonly ITestOutputHelper o;
        public ExpoJobsTests(ServerFixture server, ITestOutputHelper o) { this.o = o; StartApp(server); }

        static void Dump(ITestOutputHelper o, object x) => o.WriteLine(x.GetType().Name + " " + string.Join(",", x.GetType().GetProperties().Where(p => (p.PropertyType == typeof(string) || p.PropertyType.IsValueType) && p.GetIndexParameters().Length == 0).Select(p => { try { return p.Name + "=" + p.GetValue(x); } catch { return p.Name + "=!"; } })));

        [Fact]
        public void Explore()
        {
            SignIn("alex");
            Menu("Sponsors & Exhibitors");
            o.WriteLine("Shown " + Shown.GetType().Name);
            var tabs = (TabbedPage)Application.Current.MainPage is TabbedPage ? null : Shown.Parent as TabbedPage;
            o.WriteLine("parent " + Shown.Parent?.GetType().Name);
            var sp = ViewModel<SponsorsTabPageViewModel>();
            Wait(() => sp.GroupedCompanies.IsCompleted, "sponsors");
            foreach (var g in sp.GroupedCompanies.Result) o.WriteLine(g.Key + ": " + string.Join(", ", g.Select(c => c.Title + "/" + c.Subtitle)));
            var tp = (TabbedPage)Shown.Parent;
            Run(() => tp.CurrentPage = tp.Children[1]);
            var ex = ViewModel<ExhibitorsTabPageViewModel>();
            Run(ex.RefreshListData);
            Wait(() => ex.GroupedCompanies.IsCompleted && ex.GroupedCompanies.Result.Count > 0, "exhibitors");
            foreach (var g in ex.GroupedCompanies.Result) o.WriteLine(g.Key + ": " + string.Join(", ", g.Select(c => c.Title + "/" + c.Subtitle)));
            Tap("Filter");
            Show<FilterPage>();
            Until(() => false, 2);
            foreach (var c in Tree(Shown)) o.WriteLine("  " + c.GetType().Name);
            var table = Tree(Shown).OfType<TableView>().First();
            foreach (var s in table.Root) foreach (var c in s) { o.WriteLine(s.Title + " / " ); Dump(o, c.BindingContext); }
        }
    }
}
