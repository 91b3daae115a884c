using Xamarin.Forms;
using CommonServiceLocator;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
	public partial class ScheduleItemCell : ViewCell
	{
		public ScheduleItemCell ()
		{
			// Only iOS runs InitializeComponent. On other platforms the cell gets no XAML content.
			Device.OnPlatform (InitializeComponent, null, null, null);
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// The context's runtime type picks the view model, keyed by the item's Id.
			var data = BindingContext as Topic;
			if (data != null) {
                var viewModel = ViewModelBinder.BindViewModel<SessionCellViewModel>(this,data.Id.ToString());
                viewModel.Topic = data;
			}

            // A context that is none of Topic, Agenda or RegistrantMeeting binds no view model.
            var ad = BindingContext as Agenda;
            if (ad != null)
            {
                var viewModel = ViewModelBinder.BindViewModel<AgendaCellViewModel>(this, ad.Id.ToString());
                viewModel.AgendaItem = ad;
            }
            var md=BindingContext as RegistrantMeeting;
            if (md != null)
            {
                var viewModel = ViewModelBinder.BindViewModel<MeetingCellViewModel>(this, md.Id.ToString());
                viewModel.MeetingItem = md;
            }
		}
	}
}
