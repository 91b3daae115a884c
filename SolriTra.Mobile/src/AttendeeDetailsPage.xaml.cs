using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public partial class AttendeeDetailsPage : ContentPage
	{
		/// <summary>
		/// A presenter is shown as the attendee holding the presenter's registrant key (empty when not registered).
		/// </summary>
		public AttendeeDetailsPage (Speaker person) : this(new Attendee { Key = Guid.TryParse(person.RegistrantKey, out var key) ? key : Guid.Empty, Id = key,
			Name = person.Name, JobTitle = person.JobTitle, CompanyName = person.CompanyName, Bio = person.Bio })
		{
		}

		public AttendeeDetailsPage (AttendeeNavData data) : this(data.Attendee)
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
