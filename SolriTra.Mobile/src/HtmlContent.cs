/*
 * Named HTML content entity with a code and URL; it derives from BaseEntity instead of carrying
 * its own Guid Id.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class HtmlContent : BaseEntity
    {
        public HtmlContent()
        {
        }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Url { get; set; }

        public string Html { get; set; }


    }
}
