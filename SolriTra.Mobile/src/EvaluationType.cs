namespace SolriTra.Mobile
{
	/// <summary>
	/// Evaluation type.
	/// </summary>
	public enum EvaluationType
	{
		/// <summary>
		/// The none.
		/// </summary>
		None,
		/// <summary>
		/// The session.
		/// </summary>
		Session,
		/// <summary>
		/// The speaker.
		/// </summary>
		Speaker,
		// Kinds of evaluation cells: already submitted, or suggested to the user.
		Completed,
		Recommended
	}
}
