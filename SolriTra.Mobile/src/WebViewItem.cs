/*
 * Holds a page title, a content code and a source kind, and maps known content codes to their
 * display titles.
 */
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
	public class WebViewItem
	{
		public WebViewItem (string title, string contentCode, WebViewContentSource source)
		{
			Title = title;
			ContentCode = contentCode;
			Source = source;
		}

		public string Title { get; set; }

		public string ContentCode { get; set; }

		/// <summary>
		/// Local file or Web?
		/// </summary>
		/// <value>The source.</value>
		public WebViewContentSource Source { get; set; }

		/// <summary>
		/// The code is kept as the item's ContentCode, so "APP_FAQs" gives title "FAQs" with code
		/// "APP_FAQs" and the given source.
		/// </summary>
		public static WebViewItem GetWebViewItemForHtmlContentType(string code, WebViewContentSource source = WebViewContentSource.HtmlContent)
		{
			switch (code) {
			case "APP_Resources":
				return new WebViewItem ("Resources", code, source);
			case "APP_EventInfo":
				return new WebViewItem ("Event Information", code, source);
			case "APP_FAQs":
				return new WebViewItem ("FAQs", code, source);
			case "PrivacyPolicy":
				return new WebViewItem ("Privacy Policy", code, source);
			// An unknown or null code gives null title and code, and the source is None whatever
			// was passed.
			default:
				return new WebViewItem (null, null, WebViewContentSource.None);
			
			}
		}

	}
}
