/*
 * Holds the confirmation code, notes and vehicle shown after a parking pickup is announced, and
 * closes that modal through CloseModalCommand.
 */
using System;

namespace App2_2019.ViewModels
{
    public class ParkingPickupDetailViewModel : BaseViewModel
    {
        public Xamarin.Forms.Command CloseModalCommand { get; set; }
        public string AuthorizationCode { get; set; }
        public string PickupNotes { get; set; }
        public string PickupVehicle { get; set; }

        public ParkingPickupDetailViewModel(string authorizationCode, string pickupNotes, string pickupVehicle)
        {
            CloseModalCommand = new Xamarin.Forms.Command(CloseModal);
            AuthorizationCode = authorizationCode;
            PickupNotes = pickupNotes;
            PickupVehicle = pickupVehicle;
        }

        /// <summary>
        /// Pops the top modal, which is this page when ParkingPickupFormViewModel opens it.
        /// </summary>
        public async void CloseModal()
        {
            await App.Navigation.PopModalAsync();
        }
    }
}
