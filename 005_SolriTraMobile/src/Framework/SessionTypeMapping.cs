namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Session type mapping.
	/// </summary>
	public class SessionTypeMapping
	{
		
		/// <summary>
		/// Transfer shape holding only the session type name.
		/// </summary>
		public SessionTypeMapping ()
		{
			
		}
		public string SessionTypeName {
			get;
			set;
		}
	}
}
