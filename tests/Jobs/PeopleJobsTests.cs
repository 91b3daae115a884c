using System.Linq;
using SolriTra.Mobile;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    [Collection(ServerFixture.Collection)]
    public class PeopleJobsTests
    {
        readonly ITestOutputHelper o;
        public PeopleJobsTests(ServerFixture server, ITestOutputHelper o) { this.o = o; StartApp(server); }

        static string[] Rows(AttendeesPageViewModel vm) { Wait(() => vm.SpeakerLoader.IsCompleted, "attendees"); return vm.SpeakerLoader.Result.SelectMany(g => g.Select(a => g.Key + ": " + a.Title)).ToArray(); }

        [Fact]
        public void J19_Explore()
        {
            SignIn("alex");
            Menu("People");
            var vm = ViewModel<AttendeesPageViewModel>();
            o.WriteLine(string.Join(" | ", Rows(vm)));
            Tap("Filter");
            var page = Show<FilterPage>();
            Wait(() => ((FilterPageViewModel)page.BindingContext).TableVisible, "filters");
            var table = (TableView)page.FindByName("FilterTableView");
            foreach (var s in table.Root) o.WriteLine(s.Title + ": " + string.Join(", ", s.Select(c => ((FilterCellViewModel)c.BindingContext).Text)));
            var cell = (FilterSwitchCell)table.Root.SelectMany(s => s).First(c => ((FilterCellViewModel)c.BindingContext).Text == "Researcher");
            Run(() => ((Switch)cell.FindByName("FilterSwitch")).IsToggled = true);
            Tap("Done");
            Show<AttendeesPage>();
            o.WriteLine(string.Join(" | ", Rows(vm)));
            Tap("Reset");
            Wait(() => Rows(vm).Length == 3, "reset");
            o.WriteLine(string.Join(" | ", Rows(vm)));
        }
    }
}
