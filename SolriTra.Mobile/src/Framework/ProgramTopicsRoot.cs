/*
 * Carries one page of Topic results with Total, Pagesize and Page, laid out like DocumentsRoot and
 * SpeakersRoot.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class ProgramTopicsRoot
    {
        public ProgramTopicsRoot()
        {
        }

        public int Total { get; set; }
        public int Pagesize { get; set; }
        public int Page { get; set; }
        public List<Topic> Results { get; set; }
    }
}
