/*
 * Page code-behind that loads its XAML and, when the vehicle picker loses focus with its first
 * entry selected, asks the bound view model to handle customer vehicles.
 */
using App2_2019.Models;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingPickupFormPage : ContentPage
    {
        public ParkingPickupFormPage()
        {
            InitializeComponent();
        }

        void PickupVehicle_Unfocused(object sender, FocusEventArgs e)
        {
            // Any other index, including -1 for no selection, does nothing; the cast requires
            // BindingContext to be a ParkingPickupFormViewModel.
            if (PickupVehicle.SelectedIndex == 0)
            {
                ((ParkingPickupFormViewModel)BindingContext).HandleCustomerVehicles();
            }
        }
    }
}
