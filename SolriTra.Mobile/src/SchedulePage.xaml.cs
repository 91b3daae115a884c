/*
 * Tabbed schedule page backed by a SchedulePageViewModel.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class SchedulePage : TabbedPage
	{
		public SchedulePage ()
		{
			InitializeComponent ();

		    this.BindViewModel<SchedulePageViewModel>();
		}
	}
}
