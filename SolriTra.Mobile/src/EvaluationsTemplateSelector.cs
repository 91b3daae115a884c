using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class EvaluationsTemplateSelector : IDataTemplateSelector
    {
        public DataTemplate OverallEvaluationCellTemplate { get; set; }
        public DataTemplate EvaluationCellTemplate { get; set; }

        public DataTemplate SelectTemplate(object view, object dataItem) {
            // Items that are not cell view models get no template.
            BaseDynamicListViewCellViewModel cellView = dataItem as BaseDynamicListViewCellViewModel;

            if (cellView == null)
                return null;

            switch (cellView.CellType) {
                case CellTypes.Evaluation:
                    return EvaluationCellTemplate;
                case CellTypes.OverallEvaluation:
                    return OverallEvaluationCellTemplate;
                // Cell types other than the two evaluation kinds return null, and the list view
                // leaves that cell as it is.
                default:
                    return null;
            }
        }

    }
}
