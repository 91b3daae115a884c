using System;

namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// A catch for this must precede any SolriTraFrameworkException catch, or compilation fails.
    /// </summary>
    public class SolriTraUnauthorizeException : SolriTraFrameworkException
	{
		public SolriTraUnauthorizeException ()
		{
		}

        public SolriTraUnauthorizeException (string message) : base (message)
		{
		}

        public SolriTraUnauthorizeException (string message, Exception inner) : base (message, inner)
		{
		}
	}
}
