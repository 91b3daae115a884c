/*
 * Holds a registrant's scheduled topics and meetings; both lists start null.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class RegistrantSchedule
    {   
        public RegistrantSchedule(){}

        public List<Topic> Topics { get; set; }
        public List<Meeting> Meetings { get; set; }
    }
}
