namespace SolriTra.Mobile
{
	/// <summary>
	/// Evaluation question type.
	/// </summary>
	public enum EvaluationQuestionType
	{
		/// <summary>
		/// The multiple chpice.
		/// </summary>
		MultipleChpice = 1,

		/// <summary>
		/// The single choice.
		/// </summary>
		SingleChoice = 2,

		/// <summary>
		/// The short text.
		/// </summary>
		ShortText = 3,

		/// <summary>
		/// The long text.
		/// </summary>
		LongText = 4,

		/// <summary>
		/// The single choice long.
		/// </summary>
		SingleChoiceLong = 5
	}
}
