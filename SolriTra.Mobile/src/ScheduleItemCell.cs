using Xamarin.Forms;
using CommonServiceLocator;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
	public partial class ScheduleItemCell : ViewCell
	{
		public ScheduleItemCell ()
		{
			// The iOS slot runs InitializeComponent, but the other platform slots are null, so on
			// those platforms the XAML layout is never loaded.
			Device.OnPlatform (InitializeComponent, null, null, null);
		}

		/// <summary>
		/// Picks a cell view model from the type of the binding context. A Topic, an Agenda or a
		/// RegistrantMeeting each binds its own view model, keyed by the item's Id string, and then
		/// gets the item assigned. These types are checked one after another, so any other context
		/// binds nothing.
		/// </summary>
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			var topic = BindingContext as Topic;
			if (topic != null) {
                var viewModel = ViewModelBinder.BindViewModel<SessionCellViewModel>(this,topic.Id.ToString());
                viewModel.Topic = topic;
			}

            var agenda = BindingContext as Agenda;
            if (agenda != null)
            {
                var viewModel = ViewModelBinder.BindViewModel<AgendaCellViewModel>(this, agenda.Id.ToString());
                viewModel.AgendaItem = agenda;
            }
            var meeting=BindingContext as RegistrantMeeting;
            if (meeting != null)
            {
                var viewModel = ViewModelBinder.BindViewModel<MeetingCellViewModel>(this, meeting.Id.ToString());
                viewModel.MeetingItem = meeting;
            }
		}
	}
}
