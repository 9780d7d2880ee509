namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Services;
	using App2_2019.Views;
	using System;
	using System.Linq;
	using System.Windows.Input;

	/// <summary>
	/// Validates the checkout, submits the order and opens the confirmation page; IsSaving feeds
	/// CanExecute and the view's busy state.
	/// </summary>
	public class SubmitOrderCommand : NotifyPropertyChanged, ICommand {
		private bool isSaving = false;

		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		public bool IsSaving {
			get {
				return isSaving;
			}
			set {
				isSaving = value;
				OnPropertyChanged("IsSaving");
				CanExecuteChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Determines whether this instance can execute the specified parameter.
		/// </summary>
		/// <returns>True if the parameter is a checkout view model and no order is being saved.</returns>
		/// <param name="parameter">Parameter.</param>
		public bool CanExecute(object parameter) {
			return (parameter is CheckoutPageViewModel && !IsSaving);
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		public async void Execute(object parameter) {
			// Set before validation so the busy state also covers the asynchronous IsValid check.
			IsSaving = true;

			try {
				var model = parameter as CheckoutPageViewModel;

				if (model != null) {
					var isValid = await model.IsValid();
					
					if (!isValid) {
						
						// Validation can fail with no listed errors; the message is shown only
						// when there are some.
						if (model.Errors.Any()) {
							model.DisplayValidationMessage();
						}

						IsSaving = false;
						return;
					}
					
					// The order is built from the shared App.Checkout, not from the parameter.
					Models.Order order = App.Checkout.ConvertoToOrder();
										
					var response = await ShoppingFactory.SubmitOrder(order);

					IsSaving = false;
					
					// 401 logs out, 0 is success, and any other code opens the confirmation page
					// in its failure state with the server message.
					if(response.Code == 401) {
						App.Logout(true);
					} else if (response.Code == 0) {
						// For insurance payments the logged amount is GetPaymentDiference;
						// otherwise it is PaymentCashAmmount.
						FirebaseService.LogPurchase(
							order.Products.ToList(),
							order.PaymentMethod.Type,
							model.AmountDetails.TaxAmount,
							model.AmountDetails.IsInsurancePayment ?
								model.AmountDetails.GetPaymentDiference()
								: model.AmountDetails.PaymentCashAmmount);

						// The cart is cleared only after a successful submit, before the
						// confirmation page opens.
						AppCart.RemoveCart();
						await App.Navigation.PushModalAsync(new OrderConfirmationPage(response.Message, true));
					} else {
						await App.Navigation.PushModalAsync(new OrderConfirmationPage(response.Message, false));
					}
				}
			} catch (Exception ex) {
				IsSaving = false;
				await App.HandleConnectionException(ex);
			}
		}
	}
}
