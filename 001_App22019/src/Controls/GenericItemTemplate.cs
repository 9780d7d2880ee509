// List row: a title (Text), a detail line (Detail) and an optional action view at the end.
using Xamarin.Forms;

namespace App2_2019.Controls
{
    /// <summary>
    /// A horizontal stack holds InfoLayout (title above detail, growing into any free width) and a
    /// trailing container that shows ActionView. Each bindable property's change callback writes
    /// straight into its label or container.
    /// </summary>
    public class GenericItemTemplate : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(GenericItemTemplate),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericItemTemplate)bindable).textLabel.Text = (string)newValue);

        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(GenericItemTemplate),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericItemTemplate)bindable).detailLabel.Text = (string)newValue);

        /// <summary>
        /// A new ActionView replaces the container's content; null empties it, but the container
        /// stays in the row.
        /// </summary>
        public static readonly BindableProperty ActionViewProperty = BindableProperty.Create(nameof(ActionView), typeof(View), typeof(GenericItemTemplate),
            propertyChanged: (bindable, oldValue, newValue) => ((GenericItemTemplate)bindable).actionContainer.Content = (View)newValue);

        readonly Label textLabel = new Label { FontAttributes = FontAttributes.Bold };
        readonly Label detailLabel = new Label { FontSize = 12, TextColor = Color.Gray };
        /// <summary>
        /// Centered vertically, so an action view shorter than the two text lines sits at the row's
        /// middle.
        /// </summary>
        readonly ContentView actionContainer = new ContentView { VerticalOptions = LayoutOptions.Center };

        /// <summary>
        /// Holds the title and detail labels; subclasses add their own lines here.
        /// </summary>
        protected StackLayout InfoLayout { get; }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Detail
        {
            get { return (string)GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        public View ActionView
        {
            get { return (View)GetValue(ActionViewProperty); }
            set { SetValue(ActionViewProperty, value); }
        }

        public GenericItemTemplate()
        {
            // InfoLayout is built in the base constructor, so subclass constructors, which run
            // after this one, can add their own lines to it.
            InfoLayout = new StackLayout
            {
                Spacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { textLabel, detailLabel }
            };
            // FillAndExpand on InfoLayout pushes actionContainer to the right edge, inside 20
            // units of side padding and 10 units of top and bottom padding.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 10),
                Children = { InfoLayout, actionContainer }
            };
        }
    }
}
