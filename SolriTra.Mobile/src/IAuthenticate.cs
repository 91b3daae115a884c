namespace SolriTra.Mobile
{
	/// <summary>
	/// I authenticate.
	/// </summary>
	public interface IAuthenticate
	{
		/// <summary>
		/// Authenticate this instance.
		/// </summary>
		void Authenticate();
	}
}
