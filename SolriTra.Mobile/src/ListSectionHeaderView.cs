/*
 * A section header cell built from XAML; SessionDetailsListSectionHeaderView borrows its View.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class ListSectionHeaderView : ViewCell
	{
		public ListSectionHeaderView ()
		{
			InitializeComponent ();
		}
	}
}
