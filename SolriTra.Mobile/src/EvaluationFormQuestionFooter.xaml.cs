/*
 * Footer view for an evaluation question; its constructor only loads the controls from the paired
 * XAML.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    #region Class: EvaluationFormQuestionFooter

    public partial class EvaluationFormQuestionFooter : ContentView
    {
        #region Constructors

        public EvaluationFormQuestionFooter()
        {
            InitializeComponent();
        }

        #endregion
    }

    #endregion
}
