// Stands in for Xamarin.Auth on Android: an OAuth2 sign-in in a web page and the signed request made afterwards.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Auth
{
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public Account Account { get; }

        public bool IsAuthenticated => Account != null;

        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }
    }

    public class OAuth2Authenticator
    {
        internal static OAuth2Authenticator Current;

        readonly Uri authorizeUrl;

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
            this.authorizeUrl = new Uri(authorizeUrl + "?client_id=" + Uri.EscapeDataString(clientId) + "&redirect_uri=" + Uri.EscapeDataString(redirectUrl.ToString()) + "&response_type=token&scope=" + Uri.EscapeDataString(scope));
        }

        public Intent GetUI(Context context)
        {
            Current = this;
            return new Intent(context, typeof(WebAuthenticatorActivity));
        }

        // The device has no browser: the sign-in page is printed and left, which cancels the sign-in.
        internal void Show()
        {
            System.Console.Out.WriteLine("Navegador: " + authorizeUrl);
            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(null));
        }
    }

    public class WebAuthenticatorActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            OAuth2Authenticator.Current.Show();
            Finish();
        }
    }

    public class OAuth2Request
    {
        readonly string method;
        readonly Uri url;
        readonly Account account;

        /// <summary>
        /// The parameters are ignored in this stub, unlike Xamarin.Auth, which adds them to the
        /// request it sends.
        /// </summary>
        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account)
        {
            (this.method, this.url, this.account) = (method, url, account);
        }

        public async Task<Response> GetResponseAsync()
        {
            var signedUrl = new Uri(url + (url.Query.Length > 0 ? "&" : "?") + "access_token=" + Uri.EscapeDataString(account.Properties["access_token"]));
            using (var client = new HttpClient())
            {
                var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), signedUrl));
                return new Response(await response.Content.ReadAsStringAsync());
            }
        }
    }

    public class Response
    {
        readonly string text;

        internal Response(string text)
        {
            this.text = text;
        }

        public string GetResponseText()
        {
            return text;
        }
    }
}
