/*
 * Opens the credit card confirmation page as a modal for a card id. The page's view model reports
 * a confirmation, and this command relays it through its own OnCreditCardConfirmed event.
 */
namespace App2_2019.ViewModels.Components.Commands.CreditCard {
	using App2_2019.Views;
	using System;
	using System.Linq;
	using System.Windows.Input;

	public class GoToConfirmCardPageCommand : ICommand {
		public event EventHandler CanExecuteChanged;
		public event EventHandler OnCreditCardConfirmed;

		public bool CanExecute(object parameter) {
			return true;
		}

		public async void Execute(object parameter) {
			try {
				// Null, non-string or blank parameters do nothing, because the as cast turns a
				// non-string into null.
				if (parameter != null && this.CanExecute(parameter)) {
					var creditCardId = parameter as string;

					if (!string.IsNullOrWhiteSpace(creditCardId)) {
						var vm = new CofirmCreditCardPageViewModel(creditCardId);
						vm.OnCreditCardConfirmed += CreditCardConfirmed;

						var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ConfirmCreditCardPage));

						if (!isPageInStack) {
							await App.Navigation.PushModalAsync(new ConfirmCreditCardPage() {
								BindingContext = vm
							}, true);
						}
					}
				}
			} catch (Exception ex) {
				// Errors from building the view model or pushing the page are shown to the user in
				// an alert instead of escaping the async void method.
				await App.DisplayAlert("Error", ex.Message, "OK");
			}
		}

		public void CreditCardConfirmed(object e, EventArgs args) {
			OnCreditCardConfirmed(this, EventArgs.Empty);
		}
	}
}
