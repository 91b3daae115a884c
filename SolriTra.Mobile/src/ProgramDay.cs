using System;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// One conference day; DateIndex orders the days.
    /// </summary>
    public class ProgramDay : BaseEntity
    {
        public ProgramDay()
        {
        }

        public DateTime Date { get; set; }
        public int DateIndex { get; set; }
    }
}
