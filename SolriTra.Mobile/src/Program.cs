using System;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// The event itself; its days, topics and the rest are stored from their own endpoints.
    /// </summary>
    public class Program : BaseEntity
    {
        public Program()
        {
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimezoneOffset { get; set; }
        public string TimezoneId { get; set; }
    }
}
