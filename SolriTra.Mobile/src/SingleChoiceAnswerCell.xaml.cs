/*
 * Table cell for one answer, with its layout loaded from XAML.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class SingleChoiceAnswerCell : ViewCell
    {
        public SingleChoiceAnswerCell()
        {
            InitializeComponent();
        }
    } 
}
