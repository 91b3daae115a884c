/*
 * View model for a single-choice question that holds its answer rows and can mark one of them
 * selected while clearing the rest.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public class EvaluationSingleChoicePageViewModel : BaseEvaluationQuestionViewModel
    {
        private ObservableCollection<SingleChoiceAnswerViewModel> answers;
        public EvaluationSingleChoicePageViewModel()
        {
            PageType = PageTypes.EvaluationFormSingleChoicePage;
            answers = new ObservableCollection<SingleChoiceAnswerViewModel>();
        }

        public ObservableCollection<SingleChoiceAnswerViewModel> Answers
        {
            get { return answers; }
            set
            {
                Set(() => Answers, ref answers, value);
            }
        }

        /// <summary>
        /// Compares each row to selectedModel with ==, so the matching row is set selected and
        /// every other row is cleared. Passing null or an answer outside the collection clears all
        /// rows, and any exception goes to HandleException.
        /// </summary>
        public void SetAnswerStates(SingleChoiceAnswerViewModel selectedModel)
        {
            try
            {
                foreach (var answer in Answers)
                {
                    answer.SetAnswerState(selectedModel == answer);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }
}
