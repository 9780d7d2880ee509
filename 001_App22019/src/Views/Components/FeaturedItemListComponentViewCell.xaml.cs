/*
 * List cell whose layout comes entirely from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeaturedItemListComponentViewCell : ViewCell
    {
        public FeaturedItemListComponentViewCell ()
        {
            // Builds the XAML-defined child views, which do not exist before this call.
            InitializeComponent();
        }
    }
}
