/*
 * Venue page, shown as one of the places tabs, with a typed accessor to its view model.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class VenuePage : ContentPage
	{
		public VenuePage ()
		{
			InitializeComponent ();

			this.BindViewModel<VenuePageViewModel>();
		}

	    public VenuePageViewModel VenuePageViewModel
	    {
	        // Null when the binding context is of another type.
	        get { return this.BindingContext as VenuePageViewModel; }
	    }
	}
}
