/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitiesLookupPage : ContentPage
    {
        public CitiesLookupPage()
        {
            // Builds the page's controls from its compiled XAML.
            InitializeComponent();
        }
    }
}
