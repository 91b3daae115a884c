/*
 * Navigation page for modal use that only passes its root page to SolriTraNavigationPage.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class SolriTraModalNavigationPage : SolriTraNavigationPage
    {
        public SolriTraModalNavigationPage(Page root) : base(root)
		{
		}
	}
}
