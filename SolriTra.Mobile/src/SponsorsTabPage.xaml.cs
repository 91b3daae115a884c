using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class SponsorsTabPage : ContentPage
    {
        public SponsorsTabPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the markup's controls already exist when bound. A
            // new view model per page, since it reads the companies only when built.
            ViewModelBinder.BindViewModel<SponsorsTabPageViewModel>(this, true);
        }
    }
}
