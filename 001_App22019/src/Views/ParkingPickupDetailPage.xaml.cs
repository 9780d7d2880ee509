/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingPickupDetailPage : ContentPage
    {
        public ParkingPickupDetailPage()
        {
            // Loads the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
