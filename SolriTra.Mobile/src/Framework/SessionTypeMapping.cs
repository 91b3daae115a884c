namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Session type mapping.
	/// </summary>
	public class SessionTypeMapping
	{
		
		/// <summary>
		/// Transfer shape holding the session type name and its category.
		/// </summary>
		public SessionTypeMapping ()
		{
			
		}
		public System.Guid CategoryId {
			get;
			set;
		}
		public string SessionTypeName {
			get;
			set;
		}
	}
}
