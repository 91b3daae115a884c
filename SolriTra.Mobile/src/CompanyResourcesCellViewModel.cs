using System;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A document of an exhibitor; Uri is the document's address (null when the url is not absolute).
    /// </summary>
    public class CompanyResourcesCellViewModel : IconCellViewModel
    {
        public CompanyResourcesCellViewModel(ViewModelCommonServices services) : base(services)
        {
            IconBackgroundColor = Colors.DefaultLinkButton;
        }

        public Uri Uri { get; set; }

        public void Init(string title, string subtitle, string icon, string url)
        {
            Init(title, subtitle, icon);
            Uri uri;
            Uri = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null;
        }
    }
}
