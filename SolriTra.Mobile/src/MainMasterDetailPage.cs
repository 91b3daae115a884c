/*
 * The root master-detail page loads its XAML, binds MainMenuViewModel, and reports that the
 * toolbar button should show only on iOS.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile {
    public partial class MainMasterDetailPage : MasterDetailPage
    {
        public MainMasterDetailPage()
        {
            InitializeComponent();
            ViewModelBinder.BindViewModel<MainMenuViewModel>(this, false);
        }

        public override bool ShouldShowToolbarButton()
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                return true;
            }
            return false;
        }
    }
}
