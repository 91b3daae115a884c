/*
 * Describes a session; its room and timeslot ids may be null.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public class Session
    {   
        public Session(){}
        public Guid Id { get; set; }
        public Guid? RoomId { get; set; }
        public Guid? TimeslotId { get; set; }
        public bool AllowScheduling { get; set; }
        public int Capacity { get; set; }
    }
}
