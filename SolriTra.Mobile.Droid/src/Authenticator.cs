/*
 * Starts an OAuth2 sign-in through Xamarin.Auth and reports the result across the app as an
 * Authentication message on the MvvmLight default Messenger, so callers listen for that message
 * instead of waiting on Authenticate. The class is registered as the Xamarin.Forms dependency for
 * IAuthenticate, and both endpoint URLs pass through Server, which can point them at another host.
 */
using Xamarin.Auth;
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;

[assembly: Dependency(typeof(SolriTra.Mobile.Droid.Authenticator))]
namespace SolriTra.Mobile.Droid
{
    public class Authenticator : IAuthenticate
    {

		#region IAuthenticate implementation

		public void Authenticate()
		{
			var auth = new OAuth2Authenticator (
				clientId: "YOUR_CLIENT_ID",
				scope: "configApi",
				authorizeUrl: new Uri(Server("https://identity.example/identity/connect/authorize")),
                redirectUrl: new Uri(Server("https://identity.example/auth/client.html")),
				getUsernameAsync: null);
		
			// An error sends a message that carries only the error text, leaving IsAuthenticated
			// at its default.
			auth.Error += (sender, e) => {
				Console.Write(e.Message);
				var message = new Authentication();
				message.Message = e.Message;
				Messenger.Default.Send<Authentication>(message);
			};
			auth.Completed += HandleAuthCompleted;



			auth.AllowCancel = false;

			Forms.Context.StartActivity(auth.GetUI(Forms.Context));
		}

		private void HandleAuthCompleted(object sender, AuthenticatorCompletedEventArgs e)
		{
			var message = new Authentication()
			{
				IsAuthenticated = e.IsAuthenticated		
			};

			if (e.IsAuthenticated)
			{
				// Read only on success; the token is the account property named access_token.
				message.AccessToken = e.Account.Properties["access_token"];
			}

			Messenger.Default.Send<Authentication>(message);
		}

		#endregion

		/// <summary>
		/// Env SOLRITRA_SERVER (e.g. http://127.0.0.1:5080) replaces the scheme, host and port of url.
		/// </summary>
		static string Server(string url)
		{
			var server = Environment.GetEnvironmentVariable("SOLRITRA_SERVER");
			// A trailing slash on the server value is trimmed before the url's path is appended,
			// so the url's query and fragment are not kept.
			return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).AbsolutePath;
		}

		public Authenticator()
        {
        }
    }
}
