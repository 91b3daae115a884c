/*
 * Xamarin.Forms list cell whose whole layout comes from its paired XAML markup.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class OverallEvaluationCell : ViewCell
	{
		public OverallEvaluationCell()
		{
			InitializeComponent();
		}
	}
}
