/*
 * Header view for an evaluation question; its constructor only loads the controls from the paired
 * XAML.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    #region Class: EvaluationFormQuestionHeader

    public partial class EvaluationFormQuestionHeader : ContentView
    {
        #region Constructors

        public EvaluationFormQuestionHeader()
        {
            InitializeComponent();
        }

        #endregion
    }

    #endregion
}
