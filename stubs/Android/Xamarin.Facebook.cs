// Stands in for the Facebook SDK for Android (Xamarin.Facebook): the activity-result callback manager and the login manager's log-out.
namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data);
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

        public void LogOut()
        {
            System.Console.Out.WriteLine("Facebook: sesión cerrada");
        }
    }
}
