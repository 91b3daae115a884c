/*
 * A list cell built from its XAML markup, carrying a public short-description string field.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class ExpandDescriptionCell : ViewCell
    {
        public string ShortDescripton;
        public ExpandDescriptionCell()
        {
            InitializeComponent();
        }
    }
}
