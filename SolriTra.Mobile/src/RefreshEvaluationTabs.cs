namespace SolriTra.Mobile
{
	/// <summary>
	/// Refresh evaluation tabs.
	/// </summary>
	public class RefreshEvaluationTabs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.RefreshEvaluationTabs"/> class.
		/// </summary>
		public RefreshEvaluationTabs()
		{
		}
		/// <summary>
		/// Gets or sets a value indicating whether this instance skip data refresh.
		/// </summary>
		/// <value><c>true</c> if this instance skip data refresh; otherwise, <c>false</c>.</value>
		public bool SkipDataRefresh { get; set; }
	}
}
