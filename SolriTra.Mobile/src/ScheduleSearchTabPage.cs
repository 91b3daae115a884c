/*
 * Builds the schedule search tab page from its embedded XAML, then binds a
 * ScheduleSearchTabPageViewModel to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.ScheduleSearchTabPage.xaml", "ScheduleSearchTabPage.xaml", typeof(SolriTra.Mobile.ScheduleSearchTabPage))]

namespace SolriTra.Mobile
{
	public class ScheduleSearchTabPage : ContentPage
	{
		public ScheduleSearchTabPage ()
		{
			InitializeComponent ();

			ViewModelBinder.BindViewModel<ScheduleSearchTabPageViewModel> (this);
		}

		void InitializeComponent ()
		{
			// Finds the layout through the assembly-level XamlResourceId that is registered for
			// this type.
			this.LoadFromXaml (typeof(ScheduleSearchTabPage));
		}
	}
}
