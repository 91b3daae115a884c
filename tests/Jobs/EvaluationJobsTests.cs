using System.Linq;
using Gcm;
using SolriTra.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static SolriTra.Tests.Jobs.AppHarness;

namespace SolriTra.Tests.Jobs
{
    /// <summary>Evaluations, documents and settings (J35-J38, J40, J41), from MainActivity's start against the server stand-in.</summary>
    [Collection(ServerFixture.Collection)]
    public class EvaluationJobsTests
    {
        public EvaluationJobsTests(ServerFixture server) => StartApp(server);

        const string Keynote = "Opening Keynote: The Solar Decade", Workshop = "Perovskite Cells in Practice";

        /// <summary>Opens the evaluations page on the tab titled tab; its view model once its list is loaded.</summary>
        static EvaluationsTabPageViewModel Tab(string tab)
        {
            if (!(Shown is EvaluationsTabPage)) Menu("Evaluations");
            var tabs = (TabbedPage)Show<EvaluationsTabPage>().Parent;
            Run(() => tabs.CurrentPage = tabs.Children.First(p => p.Title == tab));
            var vm = ViewModel<EvaluationsTabPageViewModel>();
            Wait(() => vm.Evaluations.IsCompleted, tab + " evaluations");
            return vm;
        }

        static EvaluationCellViewModel Row(EvaluationsTabPageViewModel tab, string title) => tab.Evaluations.Result.OfType<EvaluationCellViewModel>().FirstOrDefault(e => e.Title == title);

        static string[] Titles(string tab) => Tab(tab).Evaluations.Result.OfType<EvaluationCellViewModel>().Select(e => e.Title).ToArray();

        /// <summary>Taps the pending evaluation titled title; the form's first question page.</summary>
        static BaseEvaluationFormQuestionPage Open(string title)
        {
            var tab = Tab("Pending");
            Run(tab.ItemTappedCommand, Row(tab, title));
            return Show<BaseEvaluationFormQuestionPage>();
        }

        static EvaluationsFormPage Form => (EvaluationsFormPage)Shown.Parent;

        static void TapCell(TableView table, string text) =>
            Run(() => ((ITableViewController)table).Model.RowSelected(table.Root.SelectMany(s => s).First(c => c is ViewCell v && Tree(v.View).OfType<Label>().Any(l => l.Text == text))));

        [Fact]
        public void J35_EvaluationsListPendingAndCompletedWithTheProgressMeter()
        {
            SignIn("sam");
            var pending = Titles("Pending");
            Assert.Contains(Workshop, pending);
            Assert.Equal(new[] { Keynote }, Titles("Completed"));
            var meter = (EvaluationProgressSectionViewModel)Tree(Shown).OfType<EvaluationProgressSection>().Single().BindingContext;
            Wait(() => meter.EvaluationLoader.IsCompleted, "the progress meter");
            Assert.Equal(new[] { 1, pending.Length, pending.Length + 1, 100 / (pending.Length + 1) }, new[] { meter.Completed, meter.Pending, meter.Total, meter.EvaluationPercentage });
            Assert.Equal($"1 of {pending.Length + 1} Completed", Shown.BindingContext is BasePageViewModel p ? p.Subtitle : null);
        }

        [Fact]
        public void J36_AnEvaluationSavedAsDraftReopensWithItsAnswersAndIsSubmitted()
        {
            SignIn("alex");
            var question = Open(Keynote);
            TapCell(Tree(question).OfType<TableView>().Single(), "Yes");
            Tap("Next", question);
            Run(() => Tree(Show<BaseEvaluationFormQuestionPage>()).OfType<Editor>().Single().Text = "Inspiring.");
            Tap("Save", Form);
            Wait(() => Row(Tab("Pending"), Keynote)?.Started.Result == true, "the draft marked in progress");
            var single = (EvaluationSingleChoicePageViewModel)Open(Keynote).BindingContext;
            Assert.Equal("Yes", single.Answers.Single(a => a.Selected).Text);
            Tap("Next", Shown);
            Assert.Equal("Inspiring.", ((EvaluationLongTextPageViewModel)Shown.BindingContext).Answer);
            Tap("Submit", Shown);
            Assert.Equal(Keynote, ViewModel<EvaluationDetailsPageViewModel>().EvaluationCellViewModel.Title);
            Assert.Contains(Await(() => Get<EvaluationsMediator>().DownloadAndSaveCompletedEvaluations()), e => e.Title == Keynote);
        }

        [Fact]
        public void ARequiredQuestionLeftEmptyIsRefusedAndNothingIsSubmitted()
        {
            SignIn("sam");
            var first = Open(Workshop);
            Run(() => ((BaseEvaluationQuestionViewModel)first.BindingContext).Required = true);
            Tap("Next", first);
            Tap("Submit", Show<BaseEvaluationFormQuestionPage>());
            Assert.Equal("All required items must be completed", Answer("Evaluation Submission", "OK"));
            Wait(() => Shown == first, "the required question shown again");
            Tap("Cancel", Form);
            Assert.Contains(Workshop, Titles("Pending"));
            Assert.DoesNotContain(Await(() => Get<EvaluationsMediator>().DownloadAndSaveCompletedEvaluations()), e => e.Title == Workshop);
        }

        [Fact]
        public void J37_ACompletedEvaluationOpensItsDetailsAndDoneRefreshesTheTabs()
        {
            SignIn("sam");
            var tab = Tab("Completed");
            var list = tab.Evaluations;
            Run(tab.ItemTappedCommand, Row(tab, Keynote));
            var details = Show<EvaluationDetailsPage>();
            Assert.Contains(Tree(details).OfType<Label>(), l => l.Text == Keynote);
            Tap("Done", details);
            Show<EvaluationsTabPage>();
            Wait(() => tab.Evaluations != list && tab.Evaluations.IsCompleted, "the refreshed list");
            Assert.NotNull(Row(tab, Keynote));
        }

        [Fact]
        public void J38_MyDocumentsListsMyScheduledSessionsDocumentsAndOpensOne()
        {
            SignIn("alex");
            Menu("My Documents");
            var vm = ViewModel<MyDocumentsPageViewModel>();
            Wait(() => vm.DataSource.IsCompleted, "the documents");
            var doc = Assert.Single(vm.DataSource.Result.Single());
            Assert.Equal("Keynote slides", doc.Title);
            Run(() => Tree(Shown).OfType<ListView>().Single().SelectedItem = doc);
            Assert.Equal(Server.BaseUrl + "/files/keynote-slides.pdf", AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
        }

        [Fact]
        public void J40_J41_PushSwitchUnregistersAndRegistersAndHelpOpensTheSupportMail()
        {
            SignIn("alex");
            Menu("Settings");
            var table = Tree(Show<SettingsPage>()).OfType<TableView>().Single();
            var cell = table.Root.SelectMany(s => s).OfType<SettingsSwitchCell>().Single(c => ((SettingsSwitchCellViewModel)c.BindingContext).SettingsKey == "PushNotificationsEnabled");
            var push = Tree(cell.View).OfType<Switch>().Single();
            Run(cell.SendAppearing);
            foreach (var (on, call) in new[] { (false, "UnRegister"), (true, "Register YOUR_SENDER_ID") })
            {
                Run(() => push.IsToggled = on);
                Wait(() => push.IsEnabled, "the switch done");
                Assert.Equal(on, push.IsToggled);
                Assert.Equal(call, GcmClient.Calls.Last());
            }
            TapCell(table, "Help");
            Assert.Equal("mailto:support@conference-app.example?subject=Conference%20App%20Support", AndroidPlatformServices.OpenedUris.Last().OriginalString);
        }
    }
}
