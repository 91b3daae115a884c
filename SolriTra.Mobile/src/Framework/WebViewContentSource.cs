namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Content source.
	/// </summary>
	// Supports mutliple content sources from its webviews
	public enum WebViewContentSource
	{
		/// <summary>
		/// The configuration.
		/// </summary>
		Configuration,
		/// <summary>
		/// The HTML content.
		/// </summary>
		HtmlContent,
		/// <summary>
		/// The constants.
		/// </summary>
		Constants,
		None,
		// Names the pages use for the three sources above.
		Local = Configuration,
		WebViewSourceLocal = Configuration,
		InternalFile = HtmlContent,
		WebViewSourceHtml = HtmlContent,
		Online = Constants,
		WebViewSourceRemote = Constants
	}
}

namespace SolriTra.Mobile
{
	/// <summary>
	/// HTML content type code.
	/// </summary>
	public static class HtmlContentTypeCode {
		/// <summary>
		/// These codes select HTML content when the source is HtmlContent. The last two have no
		/// APP_ prefix.
		/// </summary>
		public const string AppResources = "APP_Resources";
		public const string EventInfo = "APP_EventInfo";
		public const string FAQs = "APP_FAQs";
		public const string PrivacyPolicy = "PrivacyPolicy";
		public const string Help = "Help";
	}
}
