/*
 * Attendee list page backed by an AttendeesPageViewModel.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class AttendeesPage : ContentPage
	{
		public AttendeesPage ()
		{
			InitializeComponent ();

			this.BindViewModel<AttendeesPageViewModel>();
		}
	}
}
