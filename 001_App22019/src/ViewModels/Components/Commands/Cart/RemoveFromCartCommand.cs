/*
 * Removes a cart item from the shared AppCart and logs the remaining items to FirebaseService.
 * When the command holds a CartPageViewModel, it reloads that view model's items and raises
 * property changes for its tax, discount and totals.
 */
namespace App2_2019.ViewModels.Components.Commands.Cart {
	using App2_2019.Services;
	using System;
	using System.Linq;
	using System.Windows.Input;

	public class RemoveFromCartCommand : ICommand {
		public event EventHandler CanExecuteChanged;
		CartPageViewModel CartPageViewModel { get; }

		/// <summary>
		/// With this constructor the page view model is null, so Execute only updates the cart and
		/// logs it.
		/// </summary>
		public RemoveFromCartCommand() : this(null) { }

		public RemoveFromCartCommand(CartPageViewModel cartPageViewModel) {
			this.CartPageViewModel = cartPageViewModel;
		}

		public bool CanExecute(object parameter) {
			return true;
		}

		public void Execute(object parameter) {
			if (!(parameter is CartItemViewModel cartItem)) {
				throw new ArgumentException("Invalidad parameter.");
			}

			AppCart.RemoveItem(cartItem.ItemId);

			// The list is taken after the removal, so the log sees the cart without the removed
			// item.
			FirebaseService.LogCartItemRemoved(AppCart.CartItems.ToList());

			if (this.CartPageViewModel != null) {
				this.CartPageViewModel.GetCartItems();
				this.CartPageViewModel.OnPropertyChanged("TaxAmount");
				this.CartPageViewModel.OnPropertyChanged("Discount");
				this.CartPageViewModel.OnPropertyChanged("HasDiscount");
				this.CartPageViewModel.OnPropertyChanged("Subtotal");
				this.CartPageViewModel.OnPropertyChanged("Total");
			}
		}
	}
}
