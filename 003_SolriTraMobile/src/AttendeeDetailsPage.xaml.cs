using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class AttendeeDetailsPage : ContentPage
	{
		public AttendeeDetailsPage (Speaker person)
		{
		}

		public AttendeeDetailsPage(Attendee person)
		{
			InitializeComponent();

			var vm = this.BindViewModel<AttendeeDetailPageViewModel>(true);

			// The person is handed to the view model only after binding returns it.
			vm.SetPerson(person);
		}
	}
}
