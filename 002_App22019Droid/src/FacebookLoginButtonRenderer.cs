// Android renderer of FacebookLoginButton: the Facebook SDK login button, whose result runs the control's OnSuccess (with the token) or OnError (with the message).
using Android.Content;
using App2_2019.Droid;
using App2_2019.Helpers;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FacebookLoginButton), typeof(FacebookLoginButtonRenderer))]

namespace App2_2019.Droid
{
    public class FacebookLoginButtonRenderer : ViewRenderer<FacebookLoginButton, LoginButton>, IFacebookCallback
    {
        public FacebookLoginButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FacebookLoginButton> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
            {
                var button = new LoginButton(Context);
                button.RegisterCallback(MainActivity.CallbackManager, this);
                SetNativeControl(button);
            }
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            Element?.OnSuccess?.Execute(((LoginResult)result).AccessToken.Token);
        }

        // A cancelled sign-in leaves the login page as it is.
        public void OnCancel()
        {
        }

        public void OnError(FacebookException error)
        {
            Element?.OnError?.Execute(error.Message);
        }
    }
}
