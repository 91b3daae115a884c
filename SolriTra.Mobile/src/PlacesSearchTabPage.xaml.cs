/*
 * Builds a page from its registered XAML resource, then passes it to ViewModelBinder with
 * PlacesSearchTabPageViewModel as the type argument.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.PlacesSearchTabPage.xaml", "PlacesSearchTabPage.xaml", typeof(SolriTra.Mobile.PlacesSearchTabPage))]

namespace SolriTra.Mobile
{
    public class PlacesSearchTabPage : ContentPage
    {
        public PlacesSearchTabPage()
        {
            InitializeComponent();
            // Called after InitializeComponent, so the controls defined in XAML already exist when
            // the page is handed to the binder.
            ViewModelBinder.BindViewModel<PlacesSearchTabPageViewModel>(this, false);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(PlacesSearchTabPage));
        }
    }
}
