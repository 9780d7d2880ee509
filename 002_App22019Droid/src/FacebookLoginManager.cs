/*
 * Android implementation of IFacebookLoginManager. Login opens a Xamarin.Auth OAuth2 browser flow.
 * On success, Auth_Completed stores the access token, fetches the user's Graph profile and invokes
 * the caller's OnSuccess callback. The profile is parsed but not kept; only the token is held, and
 * GetUserToken returns it. If the profile request fails, the error is logged and OnSuccess is
 * skipped, but the token stays stored.
 */
using Android.App;
using Android.Content;
using Android.Util;
using App2_2019.Models;
using App2_2019.ViewModels.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Auth;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms;

[assembly: Dependency(typeof(App2_2019.Droid.FacebookLoginManager))]

namespace App2_2019.Droid
{
    public class FacebookLoginManager : IFacebookLoginManager
    {
        public Func<bool> OnSuccess { get; set; }

        private string accessToken = null;

        /// <summary>
        /// The handler is async void because it is an event handler, so Graph request errors are
        /// caught inside. An unauthenticated result leaves the token unchanged and calls nothing.
        /// </summary>
        public async void Auth_Completed(object sender, AuthenticatorCompletedEventArgs e)
        {
           

            if (e.IsAuthenticated)
            {
                accessToken = e.Account.Properties["access_token"];

                try
                {
                    // OAuth2Request authorises the call with the account's token. The fields query
                    // limits the reply to name, picture, cover and birthday.
                    var request = new OAuth2Request("GET", new Uri("https://graph.facebook.com/me?fields=name,picture,cover,birthday"), null, e.Account);
                    var response = await request.GetResponseAsync();
                    string userJson = response.GetResponseText();

                    var user = JsonConvert.DeserializeObject<JObject>(userJson);

                    // The bool that OnSuccess returns is ignored.
                    OnSuccess?.Invoke();
                }
                catch (Exception ex)
                {
                    Log.Error(AppConstants.DebugTag, "Error reading the Facebook profile: " + ex.Message);
                }
            }
        }

        public void Login(Func<bool> onSuccess)
        {
            OnSuccess = onSuccess;
            // Each call builds a new authenticator and subscribes Auth_Completed to it, so
            // handlers do not pile up on one object.
            var auth = new OAuth2Authenticator(
                    clientId: "YOUR_FACEBOOK_APP_ID",
                    scope: "",
                    authorizeUrl: new Uri("https://m.facebook.com/dialog/oauth/"),
                    redirectUrl: new Uri("https://www.facebook.com/connect/login_success.html"));

            auth.Completed += Auth_Completed;

            var intent = auth.GetUI(Forms.Context);

            Forms.Context.StartActivity(intent);
        }

        /// <summary>
        /// Goes through the Facebook SDK LoginManager, not the Xamarin.Auth flow that Login uses,
        /// and forgets the token that flow stored.
        /// </summary>
        public void LogOut()
        {
            LoginManager.Instance.LogOut();
            accessToken = null;
        }

        public string GetUserToken() => accessToken;


    }
}
