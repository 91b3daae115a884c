/*
 * Builds a content view whose whole layout comes from the XAML resource that the assembly
 * attribute registers for this type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.HappeningNowSection.xaml", "HappeningNowSection.xaml", typeof(SolriTra.Mobile.HappeningNowSection))]

namespace SolriTra.Mobile
{
    public class HappeningNowSection : ContentView
    {
        public HappeningNowSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each new instance loads and applies that XAML again.
        /// </summary>
        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(HappeningNowSection));
        }
    }
}
