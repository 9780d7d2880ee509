/*
 * Lists the shared cart's items as CartItemViewModels for checkout. It builds them once in the
 * constructor and sets IsEmpty for the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace App2_2019.ViewModels.Components
{
    public class CartItemsComponent: PagePropertyBaseComponent
    {
        public ObservableCollection<CartItemViewModel> Items { get; } = new ObservableCollection<CartItemViewModel>();

        private bool isEmpty;

        public CartItemsComponent(CheckoutPageViewModel checkout)
        {
            Checkout = checkout;
            Title = Resources.StartupResources.OrderItemsTitle;
            GetCartItems();
        }

        /// <summary>
        /// Assigned in the constructor before GetCartItems runs, because that method reads it for
        /// every item.
        /// </summary>
        private CheckoutPageViewModel Checkout;

        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                isEmpty = value;
                OnPropertyChanged("IsEmpty");
            }
        }

        public async void GetCartItems()
        {
            try
            {
                Items.Clear();
                foreach (var cartItem in AppCart.CartItems)
                {
                    var productItemViewModel = new CartItemViewModel(cartItem);
                    
                    // When insurance is selected at checkout, each item's sale price is replaced
                    // by its MSRP price.
                    if (Checkout.IsInsuranceSelected())
                    {
                        productItemViewModel.SalePrice = productItemViewModel.MsrpPrice;
                    }

                    Items.Add(productItemViewModel);
                }
            }
            catch (Exception e)
            {
                // Any error while building items is passed to the app's connection error handler.
                await App.HandleConnectionException(e);
            }
            finally
            {
                // Runs even after an error, so IsEmpty reflects whatever items were added before
                // the failure. An empty cart gives true.
                IsEmpty = !Items.Any();
            }
        }
    }
}
