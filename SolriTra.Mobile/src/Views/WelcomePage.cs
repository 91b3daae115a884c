/*
 * The welcome page loads its XAML and sets the policy label text in code. It then binds
 * WelcomePageViewModel.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile.Views
{
    public partial class WelcomePage : ContentPage
    {
        public WelcomePage()
        {
            InitializeComponent();
            // The "\n" forces a line break after "Cookie".
            PolicyLabel.Text = "By signing in, I accept the Terms of Use and Privacy & Cookie \nPolicy and give this app permission to access My Info.";
            ViewModelBinder.BindViewModel<WelcomePageViewModel>(this, false);
        }
    }
}
