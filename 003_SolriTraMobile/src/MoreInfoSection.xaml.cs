using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTra.Mobile
{
    public class MoreInfoSection : ContentView
    {
        public MoreInfoSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The type is fixed here, so subclasses still load this section's markup.
        /// </summary>
        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(MoreInfoSection));
        }
    }
}
