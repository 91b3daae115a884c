/*
 * Loads this content view's markup, then binds an EvaluationProgressSectionViewModel to the view
 * through ViewModelBinder.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class EvaluationProgressSection : ContentView
    {
        public EvaluationProgressSection()
        {
            this.InitializeComponent();

            ViewModelBinder.BindViewModel<EvaluationProgressSectionViewModel>(this, false);
        }
    }
}
