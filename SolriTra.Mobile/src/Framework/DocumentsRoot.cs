/*
 * Carries one page of Document results alongside the Total, Pagesize and Page numbers, with no
 * behaviour.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class DocumentsRoot
    {
        public DocumentsRoot()
        {
        }

        public int Total { get; set; }
        public int Pagesize { get; set; }
        public int Page { get; set; }
        public List<Document> Results { get; set; }
    }
}
