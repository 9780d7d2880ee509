// Page title bar: the leading view, the page title and the trailing view, side by side.
using Xamarin.Forms;

namespace App2_2019.Controls
{
    /// <summary>
    /// Leading view, title and trailing view share one horizontal stack with 10 units of side
    /// padding. Each property's change callback writes into its label or container.
    /// </summary>
    public class TitleView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleView),
            propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).titleLabel.Text = (string)newValue);

        /// <summary>
        /// LeadingView and TrailingView replace their container's content; null clears the slot,
        /// and the empty container stays in the stack.
        /// </summary>
        public static readonly BindableProperty LeadingViewProperty = BindableProperty.Create(nameof(LeadingView), typeof(View), typeof(TitleView),
            propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).leadingContainer.Content = (View)newValue);

        public static readonly BindableProperty TrailingViewProperty = BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(TitleView),
            propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).trailingContainer.Content = (View)newValue);

        readonly ContentView leadingContainer = new ContentView { VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// FillAndExpand lets the title take all the width the two side views leave, which keeps
        /// the trailing view at the right edge.
        /// </summary>
        readonly Label titleLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// End aligns the trailing content to the right within the space the stack gives it.
        /// </summary>
        readonly ContentView trailingContainer = new ContentView { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public View LeadingView
        {
            get { return (View)GetValue(LeadingViewProperty); }
            set { SetValue(LeadingViewProperty, value); }
        }

        public View TrailingView
        {
            get { return (View)GetValue(TrailingViewProperty); }
            set { SetValue(TrailingViewProperty, value); }
        }

        public TitleView()
        {
            // The order of the children sets the order on screen: leading view first, then title,
            // then trailing view.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0),
                Children = { leadingContainer, titleLabel, trailingContainer }
            };
        }
    }
}
