// Form for the vehicle the customer picks the order up with; "Aceptar" hands the vehicle back to the parking form.
using System;
using App2_2019.Models;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class PickupVehicleFormViewModel : BaseViewModel
    {
        #region encapsulation
        public ParkingPickupVehicle PickupVehicle { get; }
        public Command SaveCommand { get; }
        #endregion

        #region events
        public event EventHandler<ParkingPickupVehicle> OnPropertySaved;
        #endregion

        public PickupVehicleFormViewModel(ParkingPickupVehicle pickupVehicle)
        {
            Title = "Vehículo de Recogida";
            // Null starts a new vehicle; otherwise the given one is edited.
            PickupVehicle = pickupVehicle ?? new ParkingPickupVehicle();
            // The listener closes the modal form.
            SaveCommand = new Command(() => OnPropertySaved?.Invoke(this, PickupVehicle));
        }
    }
}
