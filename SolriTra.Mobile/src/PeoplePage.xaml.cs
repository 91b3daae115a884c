/*
 * Tabbed people page, with a typed accessor over its binding context.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class PeoplePage : TabbedPage
	{
		public PeoplePage ()
		{
			InitializeComponent ();

			this.BindViewModel<PeoplePageViewModel>();
		}

		public PeoplePageViewModel PeoplePageViewModel { 
			get {
				// Null if BindingContext is not a PeoplePageViewModel.
				return BindingContext as PeoplePageViewModel;
			} 
		}
	}
}
