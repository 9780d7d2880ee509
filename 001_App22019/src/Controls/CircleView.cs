/*
 * Gives a BoxView a BadgeCornerRadius property that sets its rounded corners, so a value equal to
 * a square box's side yields a circle.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace App2_2019.Controls
{
    [Preserve(AllMembers = true)]
    public class CircleView : BoxView
    {
        public static readonly BindableProperty BadgeCornerRadiusProperty = BindableProperty.Create("BadgeCornerRadius", typeof(double), typeof(CircleView), (double)0.0, propertyChanged: OnBadgeCornerRadiusPropertyChanged);

        public double BadgeCornerRadius
        {
            get => (double)GetValue(BadgeCornerRadiusProperty);
            set => SetValue(BadgeCornerRadiusProperty, value);
        }

        /// <summary>
        /// Halves the new value into CornerRadius, so 40 gives 20; the default 0 never reaches
        /// here.
        /// </summary>
        static void OnBadgeCornerRadiusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CircleView)bindable).CornerRadius = (double)newValue / 2;
        }
    }
}
