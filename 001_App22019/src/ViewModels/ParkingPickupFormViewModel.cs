/*
 * Collects the vehicle and notes a customer gives on arriving for a parking pickup, and sends them
 * for the order in OrderId. Vehicles are kept in two lists. CustomerVehicles holds display names
 * for the picker, starting with a placeholder entry. CustomerVehiclesList holds the vehicle
 * objects that the PickupVehicle setter matches names against. A new vehicle comes back from the
 * vehicle form through SetPickupVehicle. OnParking validates, calls the service, raises
 * OnCustomerArrived with the returned code, then rearranges navigation to show the detail modal.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.Views;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class ParkingPickupFormViewModel : BaseViewModel
    {
        public string OrderId { get; set; }

        private string pickupVehicle;
        public string PickupVehicle
        {
            get { return pickupVehicle; }
            set {
                pickupVehicle = value;
                // Typed or chosen names are matched to a known vehicle case-insensitively; a name
                // with no match (the placeholder) keeps the vehicle object already set.
                if(!string.IsNullOrEmpty(value))
                {
                    ParkingPickupVehicle = CustomerVehiclesList.FirstOrDefault(x => x.DisplayName.Equals(value, StringComparison.OrdinalIgnoreCase)) ?? ParkingPickupVehicle;
                }
                OnPropertyChanged("PickupVehicle");
            }
        }

        private ParkingPickupVehicle parkingPickupVehicle;

        public ParkingPickupVehicle ParkingPickupVehicle
        {
            get { return parkingPickupVehicle; }
            set
            {
                parkingPickupVehicle = value;
                OnPropertyChanged("ParkingPickupVehicle");
            }
        }

        public string PickupNotes { get; set; }

        /// <summary>
        /// Raised by OnParking without a null check, so a handler must be attached before OnParking
        /// runs.
        /// </summary>
        public event EventHandler OnCustomerArrived;

        public Command OnParkingCommand { get; set; }

        public ObservableCollection<string> CustomerVehicles { get; }

        public List<ParkingPickupVehicle> CustomerVehiclesList { get; set; }

        private bool isLoading;

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        public ParkingPickupFormViewModel()
        {
            Title = StartupResources.ParkingPickupPageTitle;
            OnParkingCommand = new Command(OnParking);
            IsLoading = false;
            CustomerVehicles = new ObservableCollection<string>();
            CustomerVehiclesList = new List<ParkingPickupVehicle>();
            GetCustomerVehicles();
        }

        /// <summary>
        /// Handler for the vehicle form's save event. The modal closes first; then a vehicle whose
        /// name is not yet listed (compared case-insensitively) is added to both lists, so the
        /// setter can match it.
        /// </summary>
        private async void SetPickupVehicle(object sender, ParkingPickupVehicle pickupVehicle)
        {
            await App.Navigation.PopModalAsync();
            ParkingPickupVehicle = pickupVehicle;
            if(CustomerVehicles != null && !CustomerVehicles.Any(x => x.Equals(ParkingPickupVehicle.DisplayName, StringComparison.OrdinalIgnoreCase)))
            {
                CustomerVehicles.Add(ParkingPickupVehicle.DisplayName);
                CustomerVehiclesList.Add(ParkingPickupVehicle);
            }
            // Setting the name last runs the matching in the PickupVehicle setter, which finds the
            // vehicle just stored.
            PickupVehicle = ParkingPickupVehicle.DisplayName;
        }

        public bool ValidateParkingPickupForm()
        {
            Errors.Clear();

            // The placeholder entry counts as no vehicle, as does a missing vehicle object.
            if (string.IsNullOrWhiteSpace(PickupVehicle) || PickupVehicle == "Agregar vehículo de recogida..." || ParkingPickupVehicle == null)
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Vehiculo"));
            }

            if (string.IsNullOrWhiteSpace(PickupNotes))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Notas de recogida"));
            }

            
            return !Errors.Any();
        }

        public async void OnParking()
        {
            // IsLoading stays true from here until the finally block, whichever path is taken.
            IsLoading = true;
            try
            {
                if (ValidateParkingPickupForm())
                {
                    var confirmationCode = await ShoppingFactory.OnParking(OrderId, ParkingPickupVehicle, PickupNotes);
                    // The sender is the confirmation code, kept by the command that opened this form.
                    OnCustomerArrived(confirmationCode, EventArgs.Empty);

                    // The order detail page is dropped from the stack, so going back after this
                    // flow does not land on it.
                    if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(OrderDetailPage)))
                    {
                        App.Navigation.RemovePage(App.Navigation.NavigationStack.FirstOrDefault(x => x.GetType() == typeof(OrderDetailPage)));
                    }

                    if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ParkingPickupDetailPage)))
                    {
                        await App.Navigation.PushModalAsync(new ParkingPickupDetailPage()
                        {
                            BindingContext = new ParkingPickupDetailViewModel(confirmationCode, PickupNotes, PickupVehicle)
                        });
                    }

                    // Pops the form page itself once the detail modal has been pushed.
                    if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ParkingPickupFormPage)))
                    {
                        await App.Navigation.PopAsync();
                    }
                }
                else
                {
                    DisplayValidationMessage();
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async void GetCustomerVehicles()
        {
            try
            {
                IsLoading = true;
                // Added before the fetch, so the picker shows the placeholder first and keeps it
                // when the fetch fails or returns nothing.
                CustomerVehicles.Add("Agregar vehículo de recogida...");
                var vehicles = await ShoppingFactory.GetVehicles();
                if(vehicles != null && vehicles.Any())
                {
                    vehicles.ForEach(x =>
                    {
                        CustomerVehicles.Add(x.DisplayName);
                    });
                }

                // The object list is replaced only for a non-empty result; otherwise the current
                // list stays.
                if (vehicles != null && vehicles.Any())
                {
                    CustomerVehiclesList = vehicles;
                }
            }
            catch(Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public async void HandleCustomerVehicles()
        {
            try {
                // Passes the current vehicle, null if none is set yet; the form's OnPropertySaved
                // event leads back to SetPickupVehicle.
                var viewModel = new PickupVehicleFormViewModel(ParkingPickupVehicle);
                viewModel.OnPropertySaved += SetPickupVehicle;

                // Opens the form only if none is already on the modal stack, so a repeated tap
                // cannot push two.
                if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(PickupVehicleFormPage)))
                {
                    await App.Navigation.PushModalAsync(new PickupVehicleFormPage()
                    {
                            BindingContext = viewModel
                    });
                }
            }catch(Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
