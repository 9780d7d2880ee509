// Sign in with Apple button that runs its Command.
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.Controls
{
    /// <summary>
    /// Holds one Button as its whole content. The bindable Command is handed down to that inner
    /// button, so a tap runs whatever command was bound here.
    /// </summary>
    public class AppleLoginButton : ContentView
    {
        /// <summary>
        /// The change callback copies each new value onto the inner button, so binding null also
        /// clears the button's command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AppleLoginButton),
            propertyChanged: (bindable, oldValue, newValue) => ((AppleLoginButton)bindable).button.Command = (ICommand)newValue);

        readonly Button button = new Button { Text = "Iniciar sesión con Apple", BackgroundColor = Color.Black, TextColor = Color.White };

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public AppleLoginButton()
        {
            Content = button;
        }
    }
}
