using System;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Anything that takes a time slot in the calendar: topics, agenda items and meetings.
    /// </summary>
    public abstract class BaseScheduleItem : BaseEntity
    {
        protected BaseScheduleItem()
        {
        }

        public string Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public string Room { get; set; }
    }
}
