using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class SponsorsTabPage : ContentPage
    {
        public SponsorsTabPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the markup's controls already exist when bound.
            ViewModelBinder.BindViewModel<SponsorsTabPageViewModel>(this);
        }
    }
}
