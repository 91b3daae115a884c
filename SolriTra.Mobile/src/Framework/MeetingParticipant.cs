/*
 * Links a registrant to their status within a meeting.
 */
namespace SolriTra.Mobile.Framework
{
    public class MeetingParticipant
    {   
        public MeetingParticipant(){}
        public Registrant Registrant { get; set; }
        public string Status { get; set; } 
    }
}
