// Facebook sign-in button; its platform renderer signs in and runs OnSuccess or OnError with the token or error text.
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.Helpers
{
    public class FacebookLoginButton : View
    {
        public static readonly BindableProperty OnSuccessProperty = BindableProperty.Create(nameof(OnSuccess), typeof(ICommand), typeof(FacebookLoginButton));

        public static readonly BindableProperty OnErrorProperty = BindableProperty.Create(nameof(OnError), typeof(ICommand), typeof(FacebookLoginButton));

        public ICommand OnSuccess
        {
            get { return (ICommand)GetValue(OnSuccessProperty); }
            set { SetValue(OnSuccessProperty, value); }
        }

        public ICommand OnError
        {
            get { return (ICommand)GetValue(OnErrorProperty); }
            set { SetValue(OnErrorProperty, value); }
        }
    }
}
