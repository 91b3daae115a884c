/*
 * Builds the exhibitors search tab page from its embedded XAML, then binds its view model to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.ExhibitorsSearchTabPage.xaml", "ExhibitorsSearchTabPage.xaml", typeof(SolriTra.Mobile.ExhibitorsSearchTabPage))]

namespace SolriTra.Mobile
{
	public class ExhibitorsSearchTabPage : ContentPage
	{
		public ExhibitorsSearchTabPage ()
		{
			InitializeComponent ();

			// Runs after the XAML load, so the binder gets a page whose controls already exist.
			ViewModelBinder.BindViewModel<ExhibitorsSearchTabPageViewModel> (this);
		}

		void InitializeComponent ()
		{
			this.LoadFromXaml (typeof(ExhibitorsSearchTabPage));
		}
	}
}
