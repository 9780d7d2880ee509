// Stands in for the Facebook SDK for Android (Xamarin.Facebook): the activity-result callback manager, the login button and the login manager.
// Facebook's sign-in screen asks on the phone which Facebook account signs in (the accounts the web API knows, e.g. fb-ana); its token is the account's name.
namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data);
    }

    public interface IFacebookCallback
    {
        void OnSuccess(Java.Lang.Object result);

        void OnCancel();

        void OnError(FacebookException error);
    }

    public class FacebookException : System.Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create()
        {
            return new CallbackManager();
        }

        // No Facebook login activity runs on this device, so no result is ever its own.
        class CallbackManager : ICallbackManager
        {
            public bool OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
            {
                return false;
            }
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginManager
    {
        public static LoginManager Instance { get; } = new LoginManager();

        // Facebook's sign-in screen: no account named is a cancel, a blank one an error, any other signs in with its token.
        internal async void LogIn(IFacebookCallback callback)
        {
            string account = await Xamarin.Forms.Application.Current.MainPage.DisplayPromptAsync("Facebook", "Cuenta de Facebook que inicia sesión", "Continuar", "Cancelar");
            if (account == null)
            {
                callback.OnCancel();
            }
            else if (string.IsNullOrWhiteSpace(account))
            {
                callback.OnError(new FacebookException("no se indicó la cuenta de Facebook"));
            }
            else
            {
                callback.OnSuccess(new LoginResult(new AccessToken(account.Trim())));
            }
        }

        public void LogOut()
        {
            System.Console.Out.WriteLine("Facebook: sesión cerrada");
        }
    }

    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    // The "log in with Facebook" button: a tap opens Facebook's sign-in and its result goes to the registered callback.
    public class LoginButton : Android.Widget.Button
    {
        IFacebookCallback callback;

        public LoginButton(Android.Content.Context context) : base(context)
        {
            Text = "Continuar con Facebook";
            Click += (sender, e) => LoginManager.Instance.LogIn(callback);
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            this.callback = callback;
        }
    }
}
