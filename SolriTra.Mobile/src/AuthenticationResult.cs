/*
 * Carries the outcome of a sign-in: a success flag, a token and a message.
 */
namespace SolriTra.Mobile
{
	public class AuthenticationResult
	{
		public AuthenticationResult ()
		{
		}

        public bool IsAuthenticated { get; set; }
		public string AuthToken { get; set; }

		public string Message { get; set; }
	}
}
