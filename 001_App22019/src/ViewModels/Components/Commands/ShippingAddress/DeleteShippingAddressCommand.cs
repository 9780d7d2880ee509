/*
 * Confirms with the user, deletes the shipping address of an AddressViewModel parameter through
 * AddressFactory, and raises OnShippingAddressDeleted with the address id.
 */
namespace App2_2019.ViewModels.Components.Commands.ShippingAddress {
	using App2_2019.Services;
	using System;
	using System.Windows.Input;

	public class DeleteShippingAddressCommand : ICommand {
		public event EventHandler CanExecuteChanged;
		public event EventHandler<EventArgs<int>> OnShippingAddressDeleted;

		public bool CanExecute(object parameter) {
			return true;
		}

		public async void Execute(object parameter) {
			// Any parameter that is not an AddressViewModel is ignored without prompting the user.
			var model = parameter as AddressViewModel;
			if (model != null) {
				if (await App.Instance.MainPage.DisplayAlert("Eliminar dirección", "¿Estas seguro(a) que deseas eliminar esta dirección?", "SI", "NO")) {
					try {
						int shippingAddressId = model.ShippingAddressId;
						await AddressFactory.DeleteShippingAddress(shippingAddressId);

						this.OnShippingAddressDeleted?.Invoke(this, new EventArgs<int>(shippingAddressId));

					} catch (Exception ex) {
						// Failures are handed to App.HandleConnectionException, and the deleted
						// event is not raised.
						await App.HandleConnectionException(ex);
					}
				}
			}
		}
	}
}
