/*
 * A content view with no logic of its own; its controls come from the XAML resource registered for
 * this type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.MoreInfoSection.xaml", "MoreInfoSection.xaml", typeof(SolriTra.Mobile.MoreInfoSection))]

namespace SolriTra.Mobile
{
    public class MoreInfoSection : ContentView
    {
        public MoreInfoSection()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(MoreInfoSection));
        }
    }
}
