/*
 * A list cell whose content comes entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class SessionTitleCell : ViewCell
    {
        public SessionTitleCell()
        {
            InitializeComponent();
            
        }
    }
}
