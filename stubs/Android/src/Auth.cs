// Stands in for Xamarin.Auth (Android): the sign-in page becomes a direct OAuth2 implicit-grant request with the host's credentials.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Auth
{
    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public class Account
    {
        /// <summary>
        /// In this stub, null properties throw ArgumentNullException. Xamarin.Auth's Account starts
        /// with an empty dictionary instead.
        /// </summary>
        public Account(string username, IDictionary<string, string> properties) { Username = username; Properties = new Dictionary<string, string>(properties); }
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) { Account = account; }
        public bool IsAuthenticated => Account != null;
        public Account Account { get; private set; }
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message, Exception exception = null) { Message = message; Exception = exception; }
        public string Message { get; private set; }
        public Exception Exception { get; private set; }
    }

    public abstract class Authenticator
    {
        internal static readonly Dictionary<string, Authenticator> States = new Dictionary<string, Authenticator>();
        /// <summary>
        /// AllowCancel is stored, but nothing here reads it. This stub has no cancel path, so
        /// Completed is never raised with a null Account, as Xamarin.Auth's OnCancelled does.
        /// </summary>
        public bool AllowCancel { get; set; } = true;
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>An intent for the sign-in activity; starting it runs the sign-in on the main loop.</summary>
        public Intent GetUI(Context context)
        {
            var key = Guid.NewGuid().ToString("N");
            States[key] = this;
            return new Intent(context, typeof(WebAuthenticatorActivity)).PutExtra("StateKey", key);
        }

        protected internal abstract Task SignInAsync();
        public void OnSucceeded(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        public void OnError(string message, Exception exception = null) => Error?.Invoke(this, new AuthenticatorErrorEventArgs(message, exception));
    }

    /// <summary>
    /// Sends the implicit-grant request (client_id, scope, response_type=token, redirect_uri, state, and username and password
    /// from env SOLRITRA_USER and SOLRITRA_PASSWORD) to the authorize URL, reads the redirect's fragment without following it,
    /// and completes with its access_token, or raises Error when the service refuses.
    /// </summary>
    public class OAuth2Authenticator : Authenticator
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        readonly string clientId, scope;
        readonly Uri authorizeUrl, redirectUrl;
        readonly GetUsernameAsyncFunc getUsernameAsync;

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl, GetUsernameAsyncFunc getUsernameAsync = null)
        {
            this.clientId = clientId; this.scope = scope; this.authorizeUrl = authorizeUrl; this.redirectUrl = redirectUrl; this.getUsernameAsync = getUsernameAsync;
        }

        protected internal override async Task SignInAsync()
        {
            try
            {
                var state = Guid.NewGuid().ToString("N");
                var query = new Dictionary<string, string>
                {
                    ["client_id"] = clientId, ["redirect_uri"] = redirectUrl.AbsoluteUri, ["response_type"] = "token", ["scope"] = scope, ["state"] = state,
                    ["username"] = Environment.GetEnvironmentVariable("SOLRITRA_USER") ?? "", ["password"] = Environment.GetEnvironmentVariable("SOLRITRA_PASSWORD") ?? "",
                };
                var url = authorizeUrl.AbsoluteUri + (authorizeUrl.Query.Length > 0 ? "&" : "?") + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
                using (var response = await Http.GetAsync(url))
                {
                    var location = response.Headers.Location;
                    if ((int)response.StatusCode / 100 != 3 || location == null) { OnError($"Sign-in refused: {(int)response.StatusCode} {response.ReasonPhrase}"); return; }
                    if (!location.IsAbsoluteUri) location = new Uri(authorizeUrl, location);
                    var values = Parse(location.Fragment).Concat(Parse(location.Query)).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value);
                    if (values.TryGetValue("error", out var error)) OnError(values.TryGetValue("error_description", out var d) ? d : error);
                    else if (!values.ContainsKey("access_token")) OnError("The redirect carries no access_token.");
                    else if (!values.TryGetValue("state", out var s) || s != state) OnError("The redirect's state does not match the request.");
                    else OnSucceeded(new Account(getUsernameAsync == null ? "" : await getUsernameAsync(values), values));
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                OnError(ex.Message, ex);
            }
        }

        static IEnumerable<KeyValuePair<string, string>> Parse(string part) =>
            part.TrimStart('#', '?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(kv => kv.Split(new[] { '=' }, 2))
                .Select(kv => new KeyValuePair<string, string>(WebUtility.UrlDecode(kv[0]), kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : ""));
    }

    /// <summary>The sign-in page: runs its authenticator's sign-in, then finishes.</summary>
    public class WebAuthenticatorActivity : Activity
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var key = Intent.GetStringExtra("StateKey");
            var authenticator = Authenticator.States[key];
            Authenticator.States.Remove(key);
            await authenticator.SignInAsync();
            Finish();
        }
    }
}
