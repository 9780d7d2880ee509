namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Models;
	using App2_2019.Services;
	using System;
	using System.Windows.Input;

	/// <summary>
	/// Validates an AddressViewModel, then creates or updates the address, logs it, notifies
	/// listeners and returns to the previous page.
	/// </summary>
	public class SaveAddressCommand : ICommand {
		public void ChangeCanExecute() {
			if (CanExecuteChanged != null) {
				CanExecuteChanged(this, new EventArgs());
			}
		}
		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;
		public event EventHandler OnAddressSaved;

		/// <summary>
		/// Determines whether this instance can execute the specified parameter.
		/// Always returns true.
		/// </summary>
		/// <returns>Always returns true.</returns>
		/// <param name="parameter">Parameter.</param>
		public bool CanExecute(object parameter) {
			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		public async void Execute(object parameter) {
			try {
				
				var viewModel = (AddressViewModel)parameter;

				// A ShippingAddressId of zero marks a new address; any other id is updated in
				// place.
				viewModel.IsEditing = viewModel.ShippingAddressId != 0;

				if (viewModel.ValidateAddress()) {
					Address address = viewModel.GetAddress();

					if (viewModel.IsEditing) {
						await AddressFactory.UpdateAddress(address);
					} else {
						await AddressFactory.PostAddress(address);
					}

					// Logging, the saved event and the pop run only after the server call returns;
					// a failed call skips all three and goes to the catch.
					FirebaseService.LogShippingInfo();
					OnAddressSaved(this, new EventArgs<object>(parameter));
					await App.Navigation.PopAsync();
				} else {
					viewModel.DisplayValidationMessage();
				}
			} catch (Exception ex) {
				App.Instance.HandleException(ex);
			}
		}
	}
}
