/*
 * Modal page that shows text passed in by the caller, via its view model.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class ExpandedDescriptionModalPage : ContentPage
	{
		public ExpandedDescriptionModalPage(string description)
		{
			InitializeComponent ();

			var vm = this.BindViewModel<ExpandDescriptionModalPageViewModel>(true);
			// Hands the constructor's text to the view model.
			vm.SetMessage(description);
		}
	}
}
