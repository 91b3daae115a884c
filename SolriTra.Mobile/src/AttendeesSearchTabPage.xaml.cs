/*
 * Builds the attendee search tab from its XAML, then hands the page to ViewModelBinder.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public partial class AttendeesSearchTabPage : ContentPage
    {
        public AttendeesSearchTabPage()
        {
            InitializeComponent();
            ViewModelBinder.BindViewModel<AttendeesSearchTabPageViewModel>(this);
        }
    }
}
