/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeMessagePage : ContentPage
    {
        public WelcomeMessagePage()
        {
            // Loads the compiled XAML layout into this page.
            InitializeComponent();
        }
    }
}
