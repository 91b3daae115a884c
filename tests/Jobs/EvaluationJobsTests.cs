/*
 * Drives the evaluation, document and settings jobs through the app's pages as a user would. The
 * tests sign in as seeded users, use the side menu, tap rows and buttons, and answer dialogs. Row
 * is the common entry point. It drains the loader's queue, opens the evaluations page on a tab,
 * refreshes the list, waits for a new completed task, and builds the rows' cells. Open and Form
 * build on Row to reach a pending evaluation's questions. All tests share one server, so
 * submissions made by earlier tests stay visible to later ones.
 */
using System.Linq;
using Gcm;
using SolriTra.Mobile;
using SolriTra.Mobile.Framework;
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

        const string Keynote = "Opening Keynote: The Solar Decade", Panel = "Closing Panel: Storing the Sun", Workshop = "Perovskite Cells in Practice";

        static EvaluationsTabPageViewModel Tab => ViewModel<EvaluationsTabPageViewModel>();

        /// <summary>
        /// Result is read directly, so this is only valid after Evaluations has completed, which
        /// Row waits for.
        /// </summary>
        static string[] Titles => Tab.Evaluations.Result.OfType<EvaluationCellViewModel>().Select(e => e.Title).ToArray();

        /// <summary>Once sign-in's background loads are done, opens the evaluations page on the tab titled tab and pulls its list
        /// to refresh; the row titled title, or null.</summary>
        static EvaluationCellViewModel Row(string tab, string title)
        {
            // Draining the queue first means the refresh sees everything that sign-in loaded.
            Await(() => Get<ApiDataLoader>().CheckAndClearBackgroundQueue());
            // Menu closes modal pages, so it is only used when the page is not already on screen.
            if (!(Shown is EvaluationsTabPage)) Menu("Evaluations");
            var tabs = (TabbedPage)Show<EvaluationsTabPage>().Parent;
            Run(() => tabs.CurrentPage = tabs.Children.First(p => p.Title == tab));
            var vm = Tab;
            // A refresh replaces Evaluations with a new task, so waiting for a task other than
            // this one, and completed, tells the refresh has finished.
            var list = vm.Evaluations;
            var listView = Tree(Shown).OfType<ListView>().Single();
            Run(listView.RefreshCommand);
            Wait(() => vm.Evaluations != list && vm.Evaluations.IsCompleted, tab + " evaluations");
            // This builds the cells the way the platform does, so tests can read a row's cell view
            // afterwards.
            Run(() => ((ITemplatedItemsView<Cell>)listView).TemplatedItems.ToList()); // the rows on screen, as the platform makes them
            // Returns null when no row has the title, which lets tests assert that a row is
            // absent.
            return vm.Evaluations.Result.OfType<EvaluationCellViewModel>().FirstOrDefault(e => e.Title == title);
        }

        /// <summary>Taps the pending evaluation titled title; the form's first question page.</summary>
        static BaseEvaluationFormQuestionPage Open(string title)
        {
            var row = Row("Pending", title);
            Run(Tab.ItemTappedCommand, row);
            return Show<BaseEvaluationFormQuestionPage>();
        }

        static EvaluationsFormPage Form => (EvaluationsFormPage)Shown.Parent;

        /// <summary>
        /// Selects, through the table's model as a tap would, the first ViewCell whose visible
        /// labels include the text. It throws if there is none.
        /// </summary>
        static void TapCell(TableView table, string text) =>
            Run(() => ((ITableViewController)table).Model.RowSelected(table.Root.SelectMany(s => s).First(c => c is ViewCell v && Tree(v.View).OfType<Label>().Any(l => l.Text == text))));

        [Fact]
        public void J35_EvaluationsListPendingAndCompletedWithTheProgressMeter()
        {
            SignIn("sam");
            Assert.NotNull(Row("Completed", Keynote));
            Assert.Single(Titles);
            Assert.NotNull(Row("Pending", Workshop));
            var pending = Titles;
            var meter = (EvaluationProgressSectionViewModel)Tree(Shown).OfType<EvaluationProgressSection>().Single().BindingContext;
            Wait(() => meter.EvaluationLoader.IsCompleted && meter.Total == pending.Length + 1, "the progress meter");
            // With sam's one completed and two pending evaluations, Total is 3 and the percentage
            // is the integer division 100 / 3 = 33.
            Assert.Equal(new[] { 1, pending.Length, 100 / (pending.Length + 1) }, new[] { meter.Completed, meter.Pending, meter.EvaluationPercentage });
            Wait(() => ((BasePageViewModel)Shown.BindingContext).Subtitle == $"1 of {pending.Length + 1} Completed", "the tab's subtitle");
        }

        [Fact]
        public void J36_AnEvaluationSavedAsDraftReopensWithItsAnswersAndIsSubmitted()
        {
            SignIn("dana"); // alex's keynote evaluation is submitted by AppTests on the same server
            var question = Open(Panel);
            // Keeping the pending tab's view model and its current list shows later when saving
            // the draft has refreshed it.
            var pending = Get<EvaluationsTabbedPageViewModel>().Tabs[0];
            var list = pending.Evaluations;
            TapCell(Tree(question).OfType<TableView>().Single(), "Yes");
            Tap("Next", question);
            Run(() => Tree(Show<BaseEvaluationFormQuestionPage>()).OfType<Editor>().Single().Text = "Inspiring.");
            Tap("Save", Form);
            Wait(() => pending.Evaluations != list && pending.Evaluations.IsCompleted, "the pending list refreshed");
            var row = pending.Evaluations.Result.OfType<EvaluationCellViewModel>().Single(e => e.Title == Panel);
            Wait(() => row.Started.IsCompleted, "the draft's state");
            // Started is true for a draft, which is what marks the row as begun.
            Assert.True(row.Started.Result);
            var single = (EvaluationSingleChoicePageViewModel)Open(Panel).BindingContext;
            Assert.Equal("Yes", single.Answers.Single(a => a.Selected).Text);
            Tap("Next", Shown);
            Assert.Equal("Inspiring.", ((EvaluationLongTextPageViewModel)Shown.BindingContext).Answer);
            Tap("Submit", Shown);
            Assert.Equal(Panel, ViewModel<EvaluationDetailsPageViewModel>().EvaluationCellViewModel.Title);
            // The download from the server must now include the submitted evaluation.
            Assert.Contains(Await(() => Get<EvaluationsMediator>().DownloadAndSaveCompletedEvaluations()), e => e.Title == Panel);
            var submitted = Row("Completed", Panel);
            var cell = (ViewCell)((ITemplatedItemsView<Cell>)Tree(Shown).OfType<ListView>().Single()).TemplatedItems.First(c => c.BindingContext == submitted);
            Wait(() => submitted.Started.IsCompleted, "the submitted row's state");
            Assert.Contains($"Completed {submitted.CompletedDate:d}", Texts(cell.View));
            // Once submitted, the row shows its completion date and no longer shows the
            // in-progress text.
            Assert.DoesNotContain("In Progress", Texts(cell.View));
        }

        [Fact]
        public void ARequiredQuestionLeftEmptyIsRefusedAndNothingIsSubmitted()
        {
            SignIn("sam");
            var first = Open(Workshop);
            // Forcing Required on the first question makes leaving it empty a refusal, whatever
            // the seeded form says.
            Run(() => ((BaseEvaluationQuestionViewModel)first.BindingContext).Required = true);
            Tap("Next", first);
            Tap("Submit", Show<BaseEvaluationFormQuestionPage>());
            Assert.Equal("All required items must be completed", Answer("Evaluation Submission", "OK"));
            Wait(() => Shown == first, "the required question shown again");
            Tap("Cancel", Form);
            Assert.NotNull(Row("Pending", Workshop));
            // Cancel discards the form, so the evaluation stays pending and the server lists no
            // completed one for it.
            Assert.DoesNotContain(Await(() => Get<EvaluationsMediator>().DownloadAndSaveCompletedEvaluations()), e => e.Title == Workshop);
        }

        [Fact]
        public void J37_ACompletedEvaluationOpensItsDetailsAndDoneRefreshesTheTabs()
        {
            SignIn("sam");
            var row = Row("Completed", Keynote);
            var tab = Tab;
            var list = tab.Evaluations;
            Run(tab.ItemTappedCommand, row);
            var details = Show<EvaluationDetailsPage>();
            Assert.Contains(Tree(details).OfType<Label>(), l => l.Text == Keynote);
            Tap("Done", details);
            Show<EvaluationsTabPage>();
            // Done must replace the tab's list with a new, completed one.
            Wait(() => tab.Evaluations != list && tab.Evaluations.IsCompleted, "the refreshed list");
            Assert.Contains(Keynote, Titles);
            // Next Pending Evaluation opens the form of one of sam's two pending evaluations, not one for each.
            Run(tab.ItemTappedCommand, Row("Completed", Keynote));
            Tap("Next Pending Evaluation", Show<EvaluationDetailsPage>());
            Show<BaseEvaluationFormQuestionPage>();
            // More than two modal pages within three seconds would mean that a second form was
            // pushed.
            Assert.False(Until(() => Application.Current.MainPage.Navigation.ModalStack.Count > 2, 3), "a second form opened");
        }

        [Fact]
        public void J38_MyDocumentsListsMyScheduledSessionsDocumentsAndOpensOne()
        {
            SignIn("alex");
            Menu("My Documents");
            var vm = ViewModel<MyDocumentsPageViewModel>();
            Wait(() => vm.DataSource.IsCompleted, "the documents");
            var doc = vm.DataSource.Result.Single().Single(d => d.Title == "Keynote slides");
            Run(() => Tree(Shown).OfType<ListView>().Single().SelectedItem = doc);
            // Selecting the document opens its file URL, built on the server's base URL.
            Assert.Equal(Server.BaseUrl + "/files/keynote-slides.pdf", AndroidPlatformServices.OpenedUris.Last().AbsoluteUri);
        }

        static TableView Settings()
        {
            SignIn("alex");
            Menu("Settings");
            return Tree(Show<SettingsPage>()).OfType<TableView>().Single();
        }

        static Switch PushSwitch()
        {
            // The switch cell is found by its settings key rather than by its label.
            var cell = Settings().Root.SelectMany(s => s).OfType<SettingsSwitchCell>().Single(c => ((SettingsSwitchCellViewModel)c.BindingContext).SettingsKey == "PushNotificationsEnabled");
            Run(cell.SendAppearing); // as the table shows it
            return Tree(cell.View).OfType<Switch>().Single();
        }

        [Fact]
        public void J40_ThePushSwitchUnregistersAndRegistersThroughGcmAndTheChoiceOutlastsARestart()
        {
            // The first pass turns push off and the second turns it back on, so the test ends with
            // push enabled.
            foreach (var (on, call) in new[] { (false, "UnRegister"), (true, "Register YOUR_SENDER_ID") })
            {
                var push = PushSwitch();
                Run(() => push.IsToggled = on);
                // The switch stays disabled while registration runs; it is enabled again once the
                // change is done.
                Wait(() => push.IsEnabled, "the switch done");
                Assert.Equal(on, push.IsToggled);
                Assert.Equal(call, GcmClient.Calls.Last());
                Restart(); // the start registers with GCM, then the app keeps the stored choice
                Loaded();
                // After the restart, both the switch and the last GCM call match the stored
                // choice.
                Assert.Equal(on, PushSwitch().IsToggled);
                Assert.Equal(call, GcmClient.Calls.Last());
            }
        }

        [Fact]
        public void J41_HelpOpensTheSupportMail()
        {
            TapCell(Settings(), "Help");
            // The Help cell opens a mailto URI that carries the support subject encoded in the
            // query.
            Assert.Equal("mailto:support@conference-app.example?subject=Conference%20App%20Support", AndroidPlatformServices.OpenedUris.Last().OriginalString);
        }
    }
}
