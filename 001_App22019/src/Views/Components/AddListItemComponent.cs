// List footer that adds an item: a button showing Description that runs Command.
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.Views.Components
{
    /// <summary>
    /// Its two bindable properties work only through change callbacks that copy each new value onto
    /// the single inner button.
    /// </summary>
    public class AddListItemComponent : ContentView
    {
        /// <summary>
        /// The change callback sets the new command on the inner button, so a bound command reaches
        /// the button as soon as the binding assigns it.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AddListItemComponent),
            propertyChanged: (bindable, oldValue, newValue) => ((AddListItemComponent)bindable).button.Command = (ICommand)newValue);

        /// <summary>
        /// Prefixes the text with a plus sign. For example, "Agregar tarjeta" becomes "+ Agregar
        /// tarjeta".
        /// </summary>
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(AddListItemComponent),
            propertyChanged: (bindable, oldValue, newValue) => ((AddListItemComponent)bindable).button.Text = "+ " + newValue);

        /// <summary>
        /// A field initializer, so the button already exists before any property callback touches
        /// it.
        /// </summary>
        readonly Button button = new Button { BackgroundColor = Color.Transparent, TextColor = Color.FromHex("#4CC285") };

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public AddListItemComponent()
        {
            Padding = new Thickness(20, 10);
            Content = button;
        }
    }
}
