/*
 * Picks the data template for a question page by reading the view model's PageType, which is
 * either long-text or single-choice.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class EvaluationQuestionPageTemplateSelector : IDataTemplateSelector
    {
        public EvaluationQuestionPageTemplateSelector()
        {

        }

        public DataTemplate LongTextQuestionTemplate { get; set; }

        public DataTemplate SingleChoiceQuestionTemplate { get; set; }

        public DataTemplate SelectTemplate(object view, object dataItem)
        {
            var vm = dataItem as BaseEvaluationQuestionViewModel;
            // Items that are not question view models get no template.
            if (vm == null)
            {
                return null;
            }
            switch (vm.PageType)
            {
                case PageTypes.EvaluationFormLongTextPage:
                    return LongTextQuestionTemplate;
                case PageTypes.EvaluationFormSingleChoicePage:
                    return SingleChoiceQuestionTemplate;
            }
            // Any other PageType also falls through to null, and an unassigned template property
            // likewise yields null.
            return null;
        }
    }
}
