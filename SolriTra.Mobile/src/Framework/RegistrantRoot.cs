/*
 * Wraps a Registrant with an IsValid flag and an untyped Message; nothing is set by the
 * constructor.
 */
namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Registrant root.
	/// </summary>
	public class RegistrantRoot
	{
		public RegistrantRoot ()
		{
			
		}
		public Registrant Registrant {
			get;
			set;
		}
		public bool IsValid {
			get;
			set;
		}
		public object Message {
			get;
			set;
		}
	}
}
