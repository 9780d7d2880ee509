/*
 * Backs the cart page. The constructor mirrors AppCart.CartItems into CartItemViewModel wrappers
 * and logs a view-cart event. Totals are summed from those wrappers on each read. Checkout needs
 * authentication; otherwise a login page is shown modally. For a signed-in user the cart is
 * checked with ShoppingFactory, and any changed item updates both AppCart and its wrapper, leaving
 * the user on this page. Only a fully valid cart creates a new App.Checkout and opens the checkout
 * page. GetCheckoutStatus separately loads AllowSale and a disclaimer.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands.Cart;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class CartPageViewModel : BaseViewModel
    {
        bool isEmpty;
        bool isLoading;
        bool allowSale;
        string disclaimer;

        public bool IsEmpty
        {
            get
            {
                return isEmpty;
            }
            set
            {
                isEmpty = value;
                OnPropertyChanged("IsEmpty");
            }
        }
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }
        public ObservableCollection<CartItemViewModel> CartItems { get; } = new ObservableCollection<CartItemViewModel>();
        public ICommand RemoveItemCommand { get; }

        /// <summary>
        /// These totals are computed from the current wrappers on each read; an empty cart gives 0
        /// for each.
        /// </summary>
        public decimal Subtotal => CartItems.Sum(x => x.Subtotal);
        public decimal TaxAmount => CartItems.Sum(x => x.TaxAmount);
        public decimal Discount => CartItems.Sum(x => x.Discount);
        public decimal Total => CartItems.Sum(x => x.Total);
        /// <summary>
        /// The threshold is one cent, so a summed discount of 0.005 counts as no discount.
        /// </summary>
        public bool HasDiscount => Discount >= 0.01m;

        public Command GoToCheckoutCommand { get; }
        public bool AllowSale
        {
            get
            {
                return allowSale;
            }

            set
            {
                allowSale = value;
                OnPropertyChanged("AllowSale");
            }
        }
        public string Disclaimer
        {
            get => disclaimer;

            set
            {
                disclaimer = value;
                OnPropertyChanged("Disclaimer");
                // HasDisclaimer is derived from Disclaimer, so it is announced here too or its
                // bindings would not refresh.
                OnPropertyChanged("HasDisclaimer");
            }
        }
        public bool HasDisclaimer => !string.IsNullOrEmpty(Disclaimer);

        public CartPageViewModel()
        {
            RemoveItemCommand = new RemoveFromCartCommand(this);
            // Checkout is enabled only while CartItems has items, as of the last time the
            // command's can-execute state was queried.
            GoToCheckoutCommand = new Command(StartCheckout, () => CartItems.Any());
            Title = Resources.StartupResources.CartPageTitle;
            // GetCartItems has no await before it adds items, so CartItems is already filled when
            // the next line logs the event.
            GetCartItems();

            FirebaseService.LogViewCartEvent(CartItems.ToList());
        }

        async void StartCheckout()
        {
            try
            {
                if (App.Instance.IsAuthenticated)
                {
                    // Validation is done on AppCart's items, not on the wrappers shown on the
                    // page.
                    var cartItems = AppCart.CartItems;

                    // Ignores a second tap while a validation is still running; this guard applies
                    // only on the signed-in path.
                    if (IsLoading)
                        return;
                    IsLoading = true;

                    var validItems = await ShoppingFactory.ValidateCart(cartItems);

                    if (validItems.Any(x => !x.Validated))
                    {
                        await App.DisplayAlert(Resources.StartupResources.WarningMessageTitle, "Algunos artículos han tenido cambios", "OK");
                        AppCart.UpdateAllFromValidatedItems(validItems);

                        foreach (var item in validItems)
                        {
                            // First assumes each returned item has a wrapper with the same ItemId;
                            // if one doesn't, it throws and control lands in the catch below.
                            var itemToUpdate = CartItems.First(x => x.ItemId == item.Id);
                            itemToUpdate.Name = item.Name;
                            itemToUpdate.SalePrice = item.SalePrice;
                            itemToUpdate.MsrpPrice = item.RetailPrice;
                            itemToUpdate.Validated = item.Validated;
                            itemToUpdate.Message = item.Message;
                            itemToUpdate.Tax = (decimal)item.Tax;
                            itemToUpdate.RefreshFields();
                        };

                        IsLoading = false;
                        // Returns without navigating so the user sees the updated prices; tapping
                        // checkout again validates again.
                        return;
                    }

                    // A new AppCheckout is created on each successful validation, so no earlier
                    // checkout state carries over.
                    App.Checkout = new AppCheckout();

                    // Skips the push when a CheckoutPage is already on the navigation stack, so no
                    // duplicate page is opened.
                    if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(CheckoutPage)))
                    {
                        await App.Navigation.PushAsync(new CheckoutPage());
                    }

                    IsLoading = false;

                }
                else if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(LoginPage)))
                {
                    await App.Navigation.PushModalAsync(new LoginPage());
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                await App.HandleConnectionException(ex);
            }
        }

        public async void GetCheckoutStatus()
        {
            try
            {
                IsLoading = true;
                var salesStatus = await ShoppingFactory.GetCheckoutStatus();
                // A null status leaves AllowSale and Disclaimer unchanged. The finally clears
                // IsLoading on every outcome.
                if (salesStatus != null)
                {
                    AllowSale = salesStatus.AllowSale;
                    Disclaimer = salesStatus.Disclaimer;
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

        public async void GetCartItems()
        {
            try
            {
                IsLoading = true;
                // Clearing first lets repeated calls rebuild the list without duplicate items;
                // each wrapper gets this view model as its parent.
                CartItems.Clear();

                foreach (var item in AppCart.CartItems)
                {
                    CartItems.Add(new CartItemViewModel(item, this));
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                // Set in finally, so IsEmpty reflects whatever was added even if wrapping failed
                // partway.
                IsEmpty = !CartItems.Any();
                IsLoading = false;
            }
        }
    }
}
