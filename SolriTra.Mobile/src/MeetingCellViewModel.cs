/*
 * Builds a My Calendar row for a meeting by copying the fields of a RegistrantMeeting into the
 * row's display properties whenever MeetingItem is assigned. The row has no icon.
 */
namespace SolriTra.Mobile
{
    /// <summary>
    /// A meeting row in My Calendar; it has no button.
    /// </summary>
    public class MeetingCellViewModel : ScheduleItemViewModel
    {
        RegistrantMeeting meetingItem;

        public MeetingCellViewModel(ViewModelCommonServices services) : base(services)
        {
            HasIcon = false;
        }

        public RegistrantMeeting MeetingItem
        {
            get { return meetingItem; }
            set
            {
                Set(() => MeetingItem, ref meetingItem, value);
                // A null meeting is stored, but the display fields keep the values from the
                // previous meeting.
                if (value == null)
                    return;
                Title = value.Title;
                // Two spaces precede the AM/PM marker. A meeting from 9:05 to 14:30 shows as "9:05
                // AM - 2:30  PM", and the marker text follows the current culture.
                Time = value.Start.ToString("h:mm  tt") + " - " + value.Finish.ToString("h:mm  tt");
                DateOfSession = value.Start;
                SubTitle = value.Status;
                Location = value.Location;
                // HasLocation is false for both null and empty locations.
                HasLocation = !string.IsNullOrEmpty(value.Location);
            }
        }
    }
}
