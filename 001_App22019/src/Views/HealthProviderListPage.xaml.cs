/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using App2_2019.Models;
using App2_2019.ViewModels;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthProviderListPage : ContentPage
    {
        public HealthProviderListPage()
        {
            // Builds the XAML-declared controls, so it must run before any of them are touched.
            InitializeComponent();
        }
    }
}
