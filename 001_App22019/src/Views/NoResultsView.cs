// Message shown in place of an empty list or search.
using Xamarin.Forms;

namespace App2_2019.Views
{
    /// <summary>
    /// Centred grey text with 20 units of padding on every side; Description's change callback
    /// copies each new value into the label.
    /// </summary>
    public class NoResultsView : ContentView
    {
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(NoResultsView),
            propertyChanged: (bindable, oldValue, newValue) => ((NoResultsView)bindable).descriptionLabel.Text = (string)newValue);

        /// <summary>
        /// The label is the view's whole content, so Description is all it shows, and a null value
        /// leaves it blank.
        /// </summary>
        readonly Label descriptionLabel = new Label { TextColor = Color.Gray, HorizontalTextAlignment = TextAlignment.Center };

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public NoResultsView()
        {
            Padding = new Thickness(20);
            Content = descriptionLabel;
        }
    }
}
