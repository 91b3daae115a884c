/*
 * Holds the state shared by every evaluation question page: the question's id, text and required
 * flag, and its position among the questions. It also carries navigation and submit commands that
 * start null and are left for others to assign. PageType is the value
 * EvaluationQuestionPageTemplateSelector switches on, and each subclass shown here sets it in its
 * constructor.
 */
using System;
using System.Runtime.InteropServices;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class BaseEvaluationQuestionViewModel : BasePageViewModel
    {
        private Guid evaluationQuestionId;
        private string evaluationQuestion;
        private bool required;
        private int pageNumber;
        private int totalQuestionsCount;

        public BaseEvaluationQuestionViewModel()
        {

        }

        public Guid EvaluationQuestionId
        {
            get { return evaluationQuestionId; }
            set
            {
                Set(() => EvaluationQuestionId, ref evaluationQuestionId, value);
            }
        }

        public string EvaluationQuestion
        {
            get { return evaluationQuestion; }
            set
            {
                Set(() => EvaluationQuestion, ref evaluationQuestion, value);
            }
        }

        public bool Required
        {
            get { return required; }
            set
            {
                Set(() => Required, ref required, value);
            }
        }

        public RelayCommand SubmitCommand { get; set; }

        /// <summary>
        /// Computed on each read rather than stored. With PageNumber 1 of 3, LeftArrow is false and
        /// RightArrow is true, and only page 3 of 3 makes RightArrow false.
        /// </summary>
        public bool LeftArrow => PageNumber > 1;

        public bool RightArrow => PageNumber < TotalQuestionsCount;

        /// <summary>
        /// Reads the backing fields directly. Page 3 of 3 gives true, and so does page 0 with a
        /// count of 0.
        /// </summary>
        public bool IsLastQuestion => pageNumber == totalQuestionsCount;

        public int PageNumber
        {
            get { return pageNumber; }
            set
            {
                Set(() => PageNumber, ref pageNumber, value);
            }
        }

        public int TotalQuestionsCount
        {
            get { return totalQuestionsCount; }
            set
            {
                Set(() => TotalQuestionsCount, ref totalQuestionsCount, value);
            }
        }

        public RelayCommand NextPageCommand { get; set; }

        public RelayCommand PreviousPageCommand { get; set; }

        public PageTypes PageType { get; set; }

        private void HandleSubmitCommand()
        {

        }


    }
}
