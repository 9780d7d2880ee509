/*
 * Code-behind for a Xamarin.Forms page with no logic beyond loading its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebContainerPage : ContentPage
    {
        public WebContainerPage()
        {
            // Creates the XAML-declared elements before the page is shown.
            InitializeComponent();
        }
    }
}
