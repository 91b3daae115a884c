/*
 * Holds a program's identity, its date range and time zone, and lists of its days, categories,
 * topics, timeslots, rooms, speakers and agenda.
 */
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class Program
    {   
        public Program(){}

        public string Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TimezoneOffset { get; set; }
        public string TimezoneId { get; set; }
        /// <summary>
        /// None of these lists is initialized, so each stays null until a caller assigns it.
        /// </summary>
        public List<ProgramDay> Days { get; set; }
        public List<Category>Categories { get; set; }
        public List<Topic>Topics { get; set; }
        public List<Timeslot>Timeslots { get; set; }
        public List<Room>Rooms { get; set; }
        public List<Speaker>Speakers { get; set; }
        public List<Agenda>Agenda { get; set; }
    }
}
