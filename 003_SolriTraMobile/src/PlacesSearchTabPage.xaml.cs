using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTra.Mobile
{
    public class PlacesSearchTabPage : ContentPage
    {
        public PlacesSearchTabPage()
        {
            InitializeComponent();
            // Runs after the markup loads, so the page's elements already exist when bound.
            ViewModelBinder.BindViewModel<PlacesSearchTabPageViewModel>(this, false);
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(PlacesSearchTabPage));
        }
    }
}
