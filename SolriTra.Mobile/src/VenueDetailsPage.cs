/*
 * Loads the page's XAML, gets a VenueDetailPageViewModel through ViewModelBinder for this page,
 * then hands the passed venue to that view model's Init.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class VenueDetailsPage : ContentPage
    {
        public VenueDetailsPage(VenueItem venue)
        {
            InitializeComponent();
            var viewModel = ViewModelBinder.BindViewModel<VenueDetailPageViewModel>(this, true);
            viewModel.Init(venue);
        }
    }
}
