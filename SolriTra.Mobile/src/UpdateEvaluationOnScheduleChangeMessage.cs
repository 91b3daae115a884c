namespace SolriTra.Mobile
{
	/// <summary>
	/// Update evaluation on schedule change message.
	/// </summary>
	public class UpdateEvaluationOnScheduleChangeMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.UpdateEvaluationOnScheduleChangeMessage"/> class.
		/// </summary>
		public UpdateEvaluationOnScheduleChangeMessage()
		{
		}
	}
}
