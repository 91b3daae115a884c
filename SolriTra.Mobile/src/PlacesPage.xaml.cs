/*
 * Tabbed places page whose tabs are built in code: one per expo map from the view model, then
 * venue, then city.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class PlacesPage : TabbedPage
	{
		public PlacesPage ()
		{
			InitializeComponent ();

		    var viewModel = this.BindViewModel<PlacesTabViewModel>();

		    // Insertion order sets tab order, so expo maps come first.
		    foreach (var map in viewModel.ExpoMaps)
		    {
		        var page = new ExpoPage(map);
                Children.Add(page);
		    }

		    Children.Add(new VenuePage());

		    Children.Add(new CityPage());
		}
	}
}
