/*
 * A feed cell for session details whose layout comes only from its XAML component.
 */
using CommonServiceLocator;
using Xamarin.Forms;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public partial class SessionDetailsFeedCell : ViewCell
    {
        public SessionDetailsFeedCell()
        {
            InitializeComponent();
        }
    }
}
