/*
 * Tabbed page with no code-behind logic beyond loading its markup.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class SponsorsAndExhibitorsTabbedPage : TabbedPage
	{
		public SponsorsAndExhibitorsTabbedPage ()
		{
            InitializeComponent();
		}
	}
}
