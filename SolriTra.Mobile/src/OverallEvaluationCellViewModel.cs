/*
 * Backs an overall evaluation row that shows only a bindable title.
 */
namespace SolriTra.Mobile
{
	public class OverallEvaluationCellViewModel : BaseDynamicListViewCellViewModel
	{
		private string title;

		public OverallEvaluationCellViewModel(ViewModelCommonServices services) : base(services)
		{
			// Fixes the cell type to OverallEvaluation.
			CellType = CellTypes.OverallEvaluation;
		}

		public string Title {
			get {
				return title;
			}
			set {
				Set(() => Title, ref title, value);
			}
		}

	}
}
