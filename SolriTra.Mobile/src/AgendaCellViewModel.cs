/*
 * Shows an Agenda item as a schedule cell. Setting AgendaItem stores it through Set, and a
 * non-null value fills the inherited title, time range, date and location. The time reads like
 * "9:05  AM - 10:30  AM", with two spaces before the AM/PM marker.
 */
using CommonServiceLocator;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
	public class AgendaCellViewModel : ScheduleItemViewModel
	{
        private Agenda agendaItem;
        public Agenda AgendaItem
        {
            get { return agendaItem; }
            set
            {
                Set(() => AgendaItem, ref agendaItem, value);
                if (value != null)
                {
                    Init();
                }
            }
        }
        public AgendaCellViewModel(ViewModelCommonServices services) : base(services)
		{
			HasIcon = false;
		}

        private void Init()
        {
            this.Title = AgendaItem.Title;
            this.Time = AgendaItem.Start.ToString("h:mm  tt") + " - " + AgendaItem.Finish.ToString("h:mm  tt");
            this.DateOfSession = AgendaItem.Start;
            // Init never clears Location or HasLocation, so when Room is empty both keep their
            // earlier values.
            if (!string.IsNullOrEmpty(AgendaItem.Room))
            {
                this.Location = "Room : " + AgendaItem.Room;
                this.HasLocation = true;
            }
        }
	}
}
