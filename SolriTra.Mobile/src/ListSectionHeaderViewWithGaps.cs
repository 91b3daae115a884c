/*
 * A section header cell variant whose layout comes only from XAML.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class ListSectionHeaderViewWithGaps : ViewCell
	{
		public ListSectionHeaderViewWithGaps ()
		{
			InitializeComponent ();
		}
	}
}
