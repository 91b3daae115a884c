/*
 * City page bound to a CityPageModel, which the CityPageModel property exposes.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class CityPage : ContentPage
	{
		public CityPage ()
		{
			InitializeComponent ();

			this.BindViewModel<CityPageModel>();
		}

	    public CityPageModel CityPageModel
	    {
	        // Null when the binding context is of another type.
	        get { return this.BindingContext as CityPageModel; }
	    }
	}
}
