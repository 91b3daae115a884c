using System;

namespace SolriTra.Mobile.Framework
{
	/// <summary>
	/// Base for library errors; catching it also catches SolriTraUnauthorizeException.
	/// </summary>
	public class SolriTraFrameworkException: Exception
	{
		public SolriTraFrameworkException ()
		{
		}

		public SolriTraFrameworkException (string message) : base (message)
		{
		}

		public SolriTraFrameworkException (string message, Exception inner) : base (message, inner)
		{
		}
	}
}
