/*
 * Turns cart gestures into actions on the shared AppCart. AddToCartCommand copies a
 * ProductViewModel into a new CartItem, adds it, raises OnItemAdded and logs the cart.
 * GoToCartCommand pushes CartPage. GoToCheckoutCommand validates the cart remotely before checkout
 * and reads AppCart directly in CanExecute. Each navigation step first checks the relevant stack
 * for a page of the same type, so repeated taps don't stack duplicates.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Commands
{
    public class AddToCartCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public event EventHandler OnItemAdded;
        public AddToCartCommand()
        {
        }
        public bool CanExecute(object parameter)
        {
            // A null parameter disables the command, and Execute checks null again, so a direct
            // call with null does nothing.
            return parameter != null;
        }
        public void Execute(object parameter)
        {
            if(parameter!=null)
            {
                ProductViewModel product = parameter as ProductViewModel;
                // Each field is copied into a new CartItem, so the cart gets the product's
                // quantity and prices as they are at the moment of the tap.
                AppCart.AddItemToCart(new CartItem { ItemId = product.ItemId, Description = product.Description, ImageUrl = product.ImageUrl, MsrpPrice = product.MsrpPrice, Name = product.Name, Quantity = product.Quantity, SalePrice = product.SalePrice, Tax = product.Tax }, true, null);
                OnItemAdded.Invoke(this, new EventArgs());
                // The log receives a list of the whole cart after the add, not just the new item.
                FirebaseService.LogCartItemAdded(AppCart.CartItems.ToList());
            }
        }
    }

    public class GoToCartCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public GoToCartCommand()
        {
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public async void Execute(object parameter)
        {
            // CartPage is pushed only when none exists anywhere in the navigation stack, not just
            // on top.
            if(!App.Navigation.NavigationStack.Any(x=>x.GetType()==typeof(CartPage)))
            {
                await App.Navigation.PushAsync(new CartPage());
            }
        }
    }

    public class GoToCheckoutCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;
        public event EventHandler<IEnumerable<ValidatedCartItem>> OnCartValidated;
        public GoToCheckoutCommand()
        {
        }
        public async void Execute(object parameter)
        {
            try
            {
                if (App.Instance.IsAuthenticated)
                {

                    var cartItems = AppCart.CartItems;
                    var validatedItems = await ShoppingFactory.ValidateCart(cartItems);
                    // Any item whose Validated flag is false stops checkout: the user is warned
                    // and subscribers get the full validated list so they can update the cart.
                    if (validatedItems.Any(x => !x.Validated))
                    {
                        await App.DisplayAlert(Resources.StartupResources.WarningMessageTitle, "Algunos artículos han tenido cambios",  "OK");
                        OnCartValidated?.Invoke(this, validatedItems);
                    }
                    else
                    {
                        FirebaseService.LogCheckoutBegin(cartItems.ToList());
                    }
                                        
                }
                else
                {
                    // Users who are not signed in get LoginPage as a modal, unless one is already
                    // in the modal stack.
                    if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(LoginPage)))
                        await App.Navigation.PushModalAsync(new LoginPage());
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        public bool CanExecute(object parameter)
        {   
            // Checkout stays enabled only while the cart holds at least one item.
            return AppCart.CartItems.Any();             
        }
    }
}
