/*
 * Tabbed page whose children and layout are loaded at construction from the FavoritesPage.xaml
 * resource, which the assembly attribute registers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.FavoritesPage.xaml", "FavoritesPage.xaml", typeof(SolriTra.Mobile.FavoritesPage))]

namespace SolriTra.Mobile {
    public class FavoritesPage : TabbedPage {

        public FavoritesPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(FavoritesPage));
        }
    }
}
