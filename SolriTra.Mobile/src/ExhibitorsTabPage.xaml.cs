/*
 * Builds the page from markup, then binds an ExhibitorsTabPageViewModel with the binder's default
 * options.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class ExhibitorsTabPage : ContentPage
	{
		public ExhibitorsTabPage ()
		{
			InitializeComponent ();
            ViewModelBinder.BindViewModel<ExhibitorsTabPageViewModel>(this);
		}
	}
}
