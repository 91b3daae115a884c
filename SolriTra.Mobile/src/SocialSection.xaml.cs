/*
 * A content view whose constructor fills it from the XAML resource that the assembly attribute
 * ties to this type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.SocialSection.xaml", "SocialSection.xaml", typeof(SolriTra.Mobile.SocialSection))]

namespace SolriTra.Mobile
{
    public class SocialSection : ContentView
    {
        public SocialSection()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SocialSection));
        }
    }
}
