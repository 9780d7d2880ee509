// Photo picker view over the ImagePickerComponent view model: its Description, the chosen image, and buttons to choose or remove it.
using Xamarin.Forms;

namespace App2_2019.Views.Components
{
    /// <summary>
    /// The named bindings resolve against the BindingContext this view inherits. That context has
    /// to expose ImageUrl, HasImage, OpenOptionsCommand and RemoveImageCommand.
    /// </summary>
    public class ImagePickerComponent : ContentView
    {
        /// <summary>
        /// The change callback copies each new value into the label, so the text follows bindings.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(ImagePickerComponent),
            propertyChanged: (bindable, oldValue, newValue) => ((ImagePickerComponent)bindable).descriptionLabel.Text = (string)newValue);

        /// <summary>
        /// Created as a field so that the static property callback can reach it through the
        /// instance.
        /// </summary>
        readonly Label descriptionLabel = new Label();

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public ImagePickerComponent()
        {
            var image = new Image { HeightRequest = 150, Aspect = Aspect.AspectFit };
            image.SetBinding(Image.SourceProperty, "ImageUrl");
            // The image and the remove button are both bound to HasImage, so they hide together
            // when there is no image, while the choose button always shows.
            image.SetBinding(IsVisibleProperty, "HasImage");

            var chooseButton = new Button { Text = "Seleccionar imagen" };
            chooseButton.SetBinding(Button.CommandProperty, "OpenOptionsCommand");

            var removeButton = new Button { Text = "Eliminar imagen" };
            removeButton.SetBinding(Button.CommandProperty, "RemoveImageCommand");
            removeButton.SetBinding(IsVisibleProperty, "HasImage");

            Padding = new Thickness(20, 10);
            // The children stack in this order: description, image, choose button, remove button.
            Content = new StackLayout
            {
                Children = { descriptionLabel, image, chooseButton, removeButton }
            };
        }
    }
}
