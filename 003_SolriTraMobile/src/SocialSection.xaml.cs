using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolriTra.Mobile
{
    public class SocialSection : ContentView
    {
        public SocialSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The type is fixed here, so subclasses still load this section's markup.
        /// </summary>
        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SocialSection));
        }
    }
}
