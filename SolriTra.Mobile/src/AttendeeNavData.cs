namespace SolriTra.Mobile
{
    /// <summary>
    /// Navigation payload carrying the attendee whose profile is opened.
    /// </summary>
    public class AttendeeNavData
    {
        public Attendee Attendee { get; set; }
    }
}
