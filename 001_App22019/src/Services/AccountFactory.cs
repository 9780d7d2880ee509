// Account calls of the API: sign-in, registration, profile and password.
using App2_2019.Models;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    /// <summary>
    /// Each call sends a body or query to a relative API path through the inherited GetWebRequest.
    /// The reply is then dropped, deserialized with Json.NET, or passed to SaveSession. The only
    /// state written is the session stored through App.Instance.
    /// </summary>
    public class AccountFactory : BaseFactory
    {
        /// <summary>
        /// Returns what SaveSession returns: false when the reply has no access token, true once
        /// the session is stored.
        /// </summary>
        internal static async Task<bool> Authenticate(string email, string password)
        {
            var param = new
            {
                Email = email,
                Password = password
            };

            var json = await GetWebRequest("api/account/login", AppHttpMethod.POST, param);

            return SaveSession(json);
        }

        /// <summary>
        /// The body carries the enum and the code next to the token, and the reply is handled like
        /// a password sign-in.
        /// </summary>
        internal static async Task<bool> AuthenticateThirdParty(string token, AccountType accountType, string authorizationCode)
        {
            var param = new
            {
                Token = token,
                AccountType = accountType,
                AuthorizationCode = authorizationCode
            };

            var json = await GetWebRequest("api/account/externallogin", AppHttpMethod.POST, param);

            return SaveSession(json);
        }

        internal static async Task<User> GetFacebookUserInfo(string token)
        {
            var json = await GetWebRequest("api/account/facebookuser?token=" + token, AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<User>(json);
        }

        /// <summary>
        /// The SaveSession result is dropped, so a reply without a token stores nothing and the
        /// caller is not told.
        /// </summary>
        internal static async Task RegisterUser(User user)
        {
            var json = await GetWebRequest("api/account/register", AppHttpMethod.POST, user);

            SaveSession(json);
        }

        /// <summary>
        /// Same endpoint and handling as RegisterUser.
        /// </summary>
        internal static async Task RegisterAppleUser(User user)
        {
            var json = await GetWebRequest("api/account/register", AppHttpMethod.POST, user);

            SaveSession(json);
        }

        internal static async Task<User> GetUserInfo()
        {
            var json = await GetWebRequest("api/account/user", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<User>(json);
        }

        /// <summary>
        /// The reply is ignored, and App.Instance's stored user is not refreshed here.
        /// </summary>
        internal static async Task UpdateUserInfo(User user)
        {
            await GetWebRequest("api/account/user", AppHttpMethod.POST, user);
        }

        internal static async Task ResetPassword(string email)
        {
            await GetWebRequest("api/account/resetpassword", AppHttpMethod.POST, new { Email = email });
        }

        internal static async Task ChangePassword(string password, string confirmationPassword)
        {
            var param = new
            {
                Password = password,
                ConfirmationPassword = confirmationPassword
            };

            await GetWebRequest("api/account/changepassword", AppHttpMethod.POST, param);
        }

        internal static async Task<ApiResponseMessage> LinkFacebookAccount(string token)
        {
            var json = await GetWebRequest("api/account/linkfacebook", AppHttpMethod.POST, new { Token = token });

            return JsonConvert.DeserializeObject<ApiResponseMessage>(json);
        }

        /// <summary>
        /// The API answers a sign-in with the token and the user; no token means the account was
        /// not found. The session is kept with the app's current first-run flags.
        /// </summary>
        private static bool SaveSession(string json)
        {
            var setup = JsonConvert.DeserializeObject<SetupInfo>(json);

            // The null-conditional also covers a reply that deserializes to null, and a blank
            // token counts as no token.
            if (setup?.TokenInfo == null || string.IsNullOrWhiteSpace(setup.TokenInfo.Access_Token))
            {
                return false;
            }

            // Whatever the reply holds for these flags, the stored session keeps the values the
            // app already has, so signing in again does not bring back first-run screens.
            setup.CheckoutNewFeaturesShowed = App.Instance.CheckoutNewFeaturesShowed;
            setup.CreditCardNewFeaturesShowed = App.Instance.CreditCardNewFeaturesShowed;
            // Reached only when a token exists, so a failed sign-in leaves the earlier session in
            // place.
            App.Instance.SaveSetupInfo(setup);

            return true;
        }
    }
}
