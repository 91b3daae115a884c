/*
 * A list view cell that loads its XAML layout only when running on iOS.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class ListViewAgendaHeaderCell : ViewCell
    {
        public ListViewAgendaHeaderCell()
        {
            Device.OnPlatform(InitializeComponent, null, null);
        }
    }
}
