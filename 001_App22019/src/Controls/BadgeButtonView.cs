// Image button that runs its Command and shows a count badge (the cart items) when BadgeValue is above zero.
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.Controls
{
    public class BadgeButtonView : ContentView
    {
        /// <summary>
        /// Source and Command are only passed to the inner ImageButton through their change
        /// callbacks; the button holds the live values.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(BadgeButtonView),
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeButtonView)bindable).button.Source = (ImageSource)newValue);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BadgeButtonView),
            propertyChanged: (bindable, oldValue, newValue) => ((BadgeButtonView)bindable).button.Command = (ICommand)newValue);

        /// <summary>
        /// The default of 0 keeps the badge hidden until a positive count is set. The callback
        /// updates text and visibility together.
        /// </summary>
        public static readonly BindableProperty BadgeValueProperty = BindableProperty.Create(nameof(BadgeValue), typeof(int), typeof(BadgeButtonView), 0,
            propertyChanged: OnBadgeValueChanged);

        /// <summary>
        /// The image is fixed at 32 by 32; the Grid's 5-unit padding makes the tap area larger than
        /// the image.
        /// </summary>
        readonly ImageButton button = new ImageButton { BackgroundColor = Color.Transparent, WidthRequest = 32, HeightRequest = 32 };
        /// <summary>
        /// Starts hidden. End and Start options pin it to the top-right corner of the Grid cell it
        /// shares with the button.
        /// </summary>
        readonly Label badgeLabel = new Label { IsVisible = false, FontSize = 10, TextColor = Color.White, BackgroundColor = Color.Red, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public int BadgeValue
        {
            get { return (int)GetValue(BadgeValueProperty); }
            set { SetValue(BadgeValueProperty, value); }
        }

        public BadgeButtonView()
        {
            // Both children sit in the Grid's single cell, and the label is added last, so it is
            // drawn over the image.
            Content = new Grid
            {
                Padding = new Thickness(5),
                Children = { button, badgeLabel }
            };
        }

        static void OnBadgeValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (BadgeButtonView)bindable;
            // Text is set even when the badge stays hidden: BadgeValue 0 gives "0" but invisible,
            // 3 gives "3" and shown, and a negative value stays hidden.
            view.badgeLabel.Text = newValue.ToString();
            view.badgeLabel.IsVisible = (int)newValue > 0;
        }
    }
}
