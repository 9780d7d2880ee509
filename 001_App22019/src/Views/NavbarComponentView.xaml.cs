/*
 * A reusable Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavbarComponentView : ContentView
    {
        public NavbarComponentView()
        {
            // Builds the XAML-defined child elements; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
