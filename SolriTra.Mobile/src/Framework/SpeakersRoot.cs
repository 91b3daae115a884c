/*
 * Carries one page of Speaker results with Total, Pagesize and Page, laid out like the other root
 * classes.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class SpeakersRoot
    {
        public SpeakersRoot()
        {
        }

        public int Total { get; set; }
        public int Pagesize { get; set; }
        public int Page { get; set; }
        public List<Speaker> Results { get; set; }
    }
}
