namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Schedule change type.
	/// </summary>
	public enum ScheduleChangeType
	{
		/// <summary>
		/// The add.
		/// </summary>
		Add = 0,
		/// <summary>
		/// The remove.
		/// </summary>
		Remove = 1
	}
}
