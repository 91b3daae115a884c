namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Webview urls.
	/// </summary>
	public static class WebViewUrls 
	{
		/// <summary>
		/// A mutable static field rather than a const, so any code can reassign it at run time.
		/// </summary>
		public static string PrivacyPolicy = "http://www.portal.example/privacy.htm";
	}
}
