/*
 * List cell with no code-behind logic beyond loading its markup.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class CompanyTitleCell : ViewCell
    {
        public CompanyTitleCell()
        {
            InitializeComponent();
        }      
	}
}
