// Notice box with a title and a body text.
using Xamarin.Forms;

namespace App2_2019.Views
{
    /// <summary>
    /// Shows a bold title over a smaller body text in a padded box on a pale green background.
    /// TitleText and BodyText are bindable, and each one's change callback writes the new value
    /// straight into its Label. The labels never read the properties back.
    /// </summary>
    public class DisclaimerView : ContentView
    {
        /// <summary>
        /// Has no default value, so the title label stays empty until TitleText is set. Setting the
        /// same value again fires no callback.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(DisclaimerView),
            propertyChanged: (bindable, oldValue, newValue) => ((DisclaimerView)bindable).titleLabel.Text = (string)newValue);

        public static readonly BindableProperty BodyTextProperty = BindableProperty.Create(nameof(BodyText), typeof(string), typeof(DisclaimerView),
            propertyChanged: (bindable, oldValue, newValue) => ((DisclaimerView)bindable).bodyLabel.Text = (string)newValue);

        /// <summary>
        /// Defaults to Suggestion, the only DisclaimerViewType member; unlike the other two
        /// properties it has no change callback.
        /// </summary>
        public static readonly BindableProperty DisclaimerViewTypeProperty = BindableProperty.Create(nameof(DisclaimerViewType), typeof(DisclaimerViewType), typeof(DisclaimerView), DisclaimerViewType.Suggestion);

        readonly Label titleLabel = new Label { FontAttributes = FontAttributes.Bold };
        readonly Label bodyLabel = new Label { FontSize = 12 };

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public string BodyText
        {
            get { return (string)GetValue(BodyTextProperty); }
            set { SetValue(BodyTextProperty, value); }
        }

        public DisclaimerViewType DisclaimerViewType
        {
            get { return (DisclaimerViewType)GetValue(DisclaimerViewTypeProperty); }
            set { SetValue(DisclaimerViewTypeProperty, value); }
        }

        public DisclaimerView()
        {
            Padding = new Thickness(20, 10);
            BackgroundColor = Color.FromHex("#E8F6EF");
            Content = new StackLayout
            {
                Spacing = 2,
                Children = { titleLabel, bodyLabel }
            };
        }
    }
}
