namespace SolriTra.Mobile
{
	/// <summary>
	/// Refresh evaluation meters message.
	/// </summary>
	public class RefreshEvaluationMetersMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.RefreshEvaluationMetersMessage"/> class.
		/// </summary>
		public RefreshEvaluationMetersMessage()
		{
		}
	}
}
