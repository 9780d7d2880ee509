/*
 * Lists the user's shipping addresses and lets them pick one for delivery at checkout.
 * LoadAddresses fills Addresses from AddressFactory, and choosing an address runs
 * OnAddressSelected. That method calls IsValid, which checks the address fields and then sends a
 * trial order built from the cart to ShoppingFactory.ValidateOrder; the checkout delivery method
 * is set only if that passes. IsLoading is shared by loading and validating, so one blocks the
 * other, and LoadAddresses acts only while IsRefreshing is true. GoToAddressPage opens the address
 * editor and reloads the list after a save.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class DeliveryPageViewModel : BaseViewModel
    {
        #region properties
        /// <summary>
        /// Rebuilt in place by LoadAddresses; the collection instance itself never changes, so
        /// bindings stay attached to it.
        /// </summary>
        public ObservableCollection<AddressViewModel> Addresses { get; } = new ObservableCollection<AddressViewModel>();
        private AddressViewModel selectedAddress;
        /// <summary>
        /// One busy flag shared by LoadAddresses and IsValid: while it is set, a load returns at
        /// once and a validation returns false.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// LoadAddresses does anything only while this is true. It is set at construction and after
        /// an address is saved, and cleared when a load or a validation ends.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// Recomputed after every load, failed ones included, from whatever Addresses holds at that
        /// point.
        /// </summary>
        private bool isEmpty;
        #endregion

        #region encapsulation
        public Command RefreshCommand { get; set; }
        public Command AddItemCommand { get; }
        public AddressViewModel SelectedAddress
        {
            get => selectedAddress;
            set
            {
                selectedAddress = value;
                OnPropertyChanged(nameof(SelectedAddress));
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }
        #endregion

        #region events
        public event EventHandler<DeliveryPageViewModel> OnDeliverySelected;
        #endregion

        public DeliveryPageViewModel()
        {
            Title = StartupResources.AddressListPageTitle;
            RefreshCommand = new Command(() => LoadAddresses());
            // The command parameter is ignored, so adding always opens the editor with a new blank
            // address.
            AddItemCommand = new Command<AddressViewModel>((_) => GoToAddressPage(null));
            // Set here so that the first LoadAddresses call actually loads; without it the call
            // would return without doing anything.
            IsRefreshing = true;
        }

        /// <summary>
        /// Works only when IsRefreshing is true and nothing else holds IsLoading. The list is
        /// cleared before the request, so it shows empty while the request is pending. The flags
        /// are reset on both success and failure, so a later refresh can retry.
        /// </summary>
        public async void LoadAddresses()
        {
            try
            {
                if (IsRefreshing)
                {
                    if (IsLoading)
                        return;

                    IsLoading = true;
                    Addresses.Clear();
                    var addresses = await AddressFactory.GetShippingAddressList();
                    // Missing ShippingAddressId and SectorId become 0 through GetValueOrDefault.
                    // Province maps to State, sector to Neighborhood and municipality to City.
                    foreach (var address in addresses)
                        Addresses.Add(new AddressViewModel(false)
                        {
                            ShippingAddressId = address.ShippingAddressId.GetValueOrDefault(),
                            AddressName = address.AddressName,
                            MunicipalityId = address.MunicipalityId,
                            CityName = address.MunicipalityName,
                            NeighborhoodId = address.SectorId.GetValueOrDefault(),
                            NeighborhoodName = address.SectorName,
                            Number = address.Number,
                            Phone = address.Phone,
                            PostalCode = address.PostalCode,
                            Reference = address.Reference,
                            StateId = address.ProvinceId,
                            StateName = address.ProvinceName,
                            Street = address.Street,
                            Alert = address.Alert
                        });
                    // Clearing IsRefreshing means that the next LoadAddresses call does nothing
                    // until a save or the page sets the flag again.
                    IsRefreshing = false;
                    IsLoading = false;
                    IsEmpty = !Addresses.Any();
                }
            }
            catch (Exception ex)
            {
                // IsEmpty here reflects any addresses added before the error, so a partly loaded
                // list is not shown as empty.
                IsRefreshing = false;
                IsLoading = false;
                IsEmpty = !Addresses.Any();
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Does nothing when no address is selected. The delivery method is set and listeners are
        /// told only after IsValid passes; otherwise the server's message, if any, is shown.
        /// </summary>
        public async void OnAddressSelected()
        {
            if (SelectedAddress != null)
            {
                if (await IsValid() == false)
                {
                    // Errors is filled only when the server rejects the order, so a false result
                    // from being busy, from having no address or from declining to edit shows no
                    // message here.
                    if (Errors.Any())
                        DisplayValidationMessage();
                    return;
                }

                // App.Checkout is checkout state that the rest of the app shares; it changes only
                // after validation has passed.
                App.Checkout.DeliveryMethodType = DeliveryMethodType.Delivery;
                // Listeners receive this view model as the event argument and can read
                // SelectedAddress from it.
                OnDeliverySelected.Invoke(null, this);

                // Pops one page only when a DeliveryPage is somewhere on the navigation stack.
                if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(DeliveryPage)))
                    await App.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Returns false at once when busy or when no address is selected, and holds IsLoading for
        /// the rest of its run. An address that fails ValidateAddress prompts the user: Edit opens
        /// the editor and returns false, and Cancel returns false without contacting the server.
        /// Otherwise it builds a delivery order to the selected address with the cart lines, and
        /// returns true only when the server answers with code 0.
        /// </summary>
        public async Task<bool> IsValid()
        {
            try
            {
                if (IsLoading)
                    return false;

                IsLoading = true;
                Errors.Clear();

                var isValid = false;
                // Filled in step by step below, and only when the earlier checks pass.
                var validatingOrder = new Order() { DeliveryMethod = new OrderDeliveryMethod() };
                
                isValid = SelectedAddress != null;
                if (!isValid)
                    return false;

                if (SelectedAddress.ValidateAddress() == false)
                {
                    var confirm = await App.DisplayAlert("Error", "La dirección seleccionada tiene datos incompletos. ¿Desea editarla?", "Editar", "Cancelar");
                    if (confirm)
                    {
                        await GoToAddressPage(SelectedAddress);
                        IsLoading = false;
                        return false;
                    }
                    else
                    {
                        // Declining leaves isValid false, so both blocks below are skipped and the
                        // method goes on to reset the flags and return false.
                        isValid = false;
                    }
                }

                if (isValid == true)
                {
                    validatingOrder.DeliveryMethod.IsDelivery = true;
                    validatingOrder.DeliveryMethod.AddressId = SelectedAddress.ShippingAddressId;
                }

                if (isValid == true)
                {
                    // Each line's Subtotal is SalePrice times Quantity; for example 12.50 × 3
                    // gives 37.50. Select is deferred, so the cart is read whenever Products is
                    // enumerated.
                    validatingOrder.Products = AppCart.CartItems.Select(x => new OrderItem()
                    {
                        Id = x.ItemId,
                        Name = x.Name,
                        Price = x.SalePrice,
                        Sku = x.Sku,
                        Subtotal = x.SalePrice * x.Quantity,
                        Tax = x.Tax,
                        Units = x.Quantity
                    });

                    var validateResponse = await ShoppingFactory.ValidateOrder(1, validatingOrder);

                    // Any non-zero code counts as a rejection, and the server message goes into
                    // Errors, which OnAddressSelected shows.
                    isValid = validateResponse.Code == 0;
                    if (!isValid)
                        Errors.Add(validateResponse.Message);
                }

                // Clearing IsRefreshing here also means that a later LoadAddresses call does
                // nothing until the flag is set again.
                IsRefreshing = false;
                IsLoading = false;
                return isValid;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                App.Instance.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// With null it edits a new blank address. Otherwise the editor is bound to the passed view
        /// model itself, so edits change that same list item object.
        /// </summary>
        public async Task GoToAddressPage(AddressViewModel parameter)
        {
            var addressViewModel = new AddressViewModel(false);
            if (parameter != null)
                addressViewModel = parameter;
            // After a save IsRefreshing is set, so the page's RefreshView or the call below
            // reloads the list once (the other finds IsLoading set and returns). A new handler is
            // added on every call.
            addressViewModel.SaveCommand.OnAddressSaved += (o, e) => {
                IsRefreshing = true;
                LoadAddresses();
            };

            // Pushes only when no CreateAddressPage is already open; the save handler above is
            // attached either way.
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(CreateAddressPage)))
                await App.Navigation.PushAsync(new CreateAddressPage
                {
                    BindingContext = addressViewModel
                });
        }
    }
}
