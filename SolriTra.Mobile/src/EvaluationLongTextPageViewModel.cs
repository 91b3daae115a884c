/*
 * View model for a free-text question; setting IsFocused to true asks the matching view to bring
 * its editor into view.
 */
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class EvaluationLongTextPageViewModel : BaseEvaluationQuestionViewModel
    {
        private string answer;
        private bool isFocused;

        public EvaluationLongTextPageViewModel()
        {
            PageType = PageTypes.EvaluationFormLongTextPage;
        }

        public string Answer
        {
            get { return answer; }
            set
            {
                Set(() => Answer, ref answer, value);
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                // The message goes out before the field is stored and on every true assignment,
                // even when the view model is already focused. It reaches only recipients of the
                // EvaluationFormLongTextPage type.
                if (value)
                {
                    Messenger.Default.Send<ScrollToPositionMessage, EvaluationFormLongTextPage>(new ScrollToPositionMessage());
                }
                Set(() => IsFocused, ref isFocused, value);
            }
        }

    }
}
