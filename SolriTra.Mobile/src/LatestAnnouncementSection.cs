/*
 * Defines a Xamarin.Forms view that builds its layout from the embedded XAML resource registered
 * above, then binds itself to a notifications section view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.LatestAnnouncementSection.xaml", "LatestAnnouncementSection.xaml", typeof(SolriTra.Mobile.LatestAnnouncementSection))]

namespace SolriTra.Mobile
{
    public class LatestAnnouncementSection : ContentView
    {
        public LatestAnnouncementSection()
        {
            this.InitializeComponent();

            // Binding happens after the XAML has loaded, so the view's elements exist when the
            // view model is attached.
            ViewModelBinder.BindViewModel<NotificationsSectionViewModel>(this, false);
        }

        /// <summary>
        /// Uses the assembly-level XamlResourceId to find the XAML for this type.
        /// </summary>
        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(LatestAnnouncementSection));
        }
    }
}
