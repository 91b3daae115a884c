/*
 * Plain holder for a named piece of HTML, with a code, a source URL and its own Guid id.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public class HtmlContent
    {
        public HtmlContent()
        {
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Url { get; set; }

        public string Html { get; set; }


    }
}
