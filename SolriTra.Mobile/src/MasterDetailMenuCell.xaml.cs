/*
 * Constructs a Xamarin.Forms ContentView whose content InitializeComponent builds.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class MasterDetailMenuCell : ContentView
    {
        public MasterDetailMenuCell()
        {
            InitializeComponent();
        }
    }
}
