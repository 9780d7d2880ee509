// List row of GenericItemTemplate with one more line for a message.
using Xamarin.Forms;

namespace App2_2019.Controls
{
    /// <summary>
    /// Adds a third line in small red text under title and detail; the Message property's change
    /// callback fills it.
    /// </summary>
    public class GenericItemTemplateWithMessage : GenericItemTemplate
    {
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(GenericItemTemplateWithMessage),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericItemTemplateWithMessage)bindable).messageLabel.Text = (string)newValue);

        readonly Label messageLabel = new Label { FontSize = 12, TextColor = Color.Red };

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public GenericItemTemplateWithMessage()
        {
            // The base constructor has already filled InfoLayout, so the message label goes last,
            // below the detail label.
            InfoLayout.Children.Add(messageLabel);
        }
    }
}
