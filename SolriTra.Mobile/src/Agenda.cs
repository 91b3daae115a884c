/*
 * Schedule item that adds one preformatted timeslot string to BaseScheduleItem.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class Agenda : BaseScheduleItem
    {
        public Agenda()
        {
        }

        public string FormattedTimeslot { get; set; }
    }
}
