/*
 * Asks the user to confirm, then removes the insurance whose id is the string parameter and raises
 * OnInsuranceDeleted with that id. Failures go to App.HandleConnectionException.
 */
namespace App2_2019.ViewModels.Components.Commands.Insurance {
	using App2_2019.Services;
	using System;
	using System.Windows.Input;

	public class DeleteInsuranceCommand : ICommand {
		public event EventHandler CanExecuteChanged;
		public event EventHandler<EventArgs<string>> OnInsuranceDeleted;

		public bool CanExecute(object parameter) {
			return true;
		}

		public async void Execute(object parameter) {
			if (await App.Instance.MainPage.DisplayAlert("Eliminar Seguro", "¿Estas seguro(a) que deseas eliminar este seguro?", "SI", "NO")) {
				try {
					string insuranceId = (string)parameter;
					await InsuranceFactory.RemoveInsurance(insuranceId);
					// The event is raised only after the remove call completes without throwing.
					this.OnInsuranceDeleted?.Invoke(this, new EventArgs<string>(insuranceId));

				} catch (Exception ex) {
					await App.HandleConnectionException(ex);
				}
			}
		}
	}
}
