/*
 * A ViewCell defined wholly in XAML; the constructor only loads that markup.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class MessageThreadCell : ViewCell
    {
        public MessageThreadCell()
        {
            InitializeComponent();
        }

    }
}
