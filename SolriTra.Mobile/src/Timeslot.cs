/*
 * Timeslot entity with start and finish times, a display string and a publish flag.
 */
using System;
using SQLite.Net.Attributes;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class Timeslot : BaseEntity
    {
        public Timeslot(){}
        public DateTime Start
        {
            get;
            set;
        }
        public DateTime Finish
        {
            get;
            set;
        }
        /// <summary>
        /// Stored on its own, not computed from Start and Finish, so it changes only when it is
        /// set.
        /// </summary>
        public string FormattedTimeslot{
            get;
            set;
        }
        public bool Publish{
            get;
            set;
        }
    }
}
