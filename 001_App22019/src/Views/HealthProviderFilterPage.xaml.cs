/*
 * Code-behind for a compiled-XAML Xamarin.Forms page that only loads its declared layout.
 */
using App2_2019.Helpers;
using App2_2019.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthProviderFilterPage : ContentPage
    {
        public HealthProviderFilterPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
