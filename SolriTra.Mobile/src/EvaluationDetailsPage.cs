/*
 * Builds the modal page that summarises one completed evaluation. Every label binds through the
 * view model's EvaluationCellViewModel property. The Next Pending Evaluation button and Done run
 * commands of the view model, so the page itself holds no logic.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Modal summary of a completed evaluation (key "EvaluationsDetailPage").
    /// </summary>
    public class EvaluationDetailsPage : ContentPage
    {
        public EvaluationDetailsPage(EvaluationDetailsPageViewModel viewModel)
        {
            BindingContext = viewModel;
            Title = "Evaluation";

            var title = new Label { FontAttributes = FontAttributes.Bold };
            // These binding paths are plain strings, so renaming EvaluationCellViewModel or its
            // properties breaks them without any compile error.
            title.SetBinding(Label.TextProperty, "EvaluationCellViewModel.Title");
            var subtitle = new Label();
            subtitle.SetBinding(Label.TextProperty, "EvaluationCellViewModel.Subtitle");
            var type = new Label();
            // The evaluation type goes through EvaluationTypeConverter to become display text.
            type.SetBinding(Label.TextProperty, "EvaluationCellViewModel.Type", converter: new EvaluationTypeConverter());
            var completed = new Label();
            // "{0:d}" prints the short date of the current culture after "Completed ".
            completed.SetBinding(Label.TextProperty, "EvaluationCellViewModel.CompletedDate", stringFormat: "Completed {0:d}");
            var next = new Button { Text = "Next Pending Evaluation" };
            next.SetBinding(Button.CommandProperty, nameof(viewModel.NextPendingEvaluationCommand));

            Content = new StackLayout { Padding = 20, Children = { title, subtitle, type, completed, next } };

            var done = new ToolbarItem { Text = "Done" };
            done.SetBinding(ToolbarItem.CommandProperty, nameof(viewModel.DoneCommand));
            ToolbarItems.Add(done);
        }
    }
}
