/*
 * Saves an InsuranceViewModel through InsuranceFactory, updating it when the view model is editing
 * and creating it otherwise. IsSaving is published through INotifyPropertyChanged so a view can
 * bind to it, and while it is true a second save returns early. On success, the add insurance page
 * is popped and OnInsuranceSaved receives the view model. Code 401 replaces the main page with the
 * login page, and any other code shows the response message.
 */
namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Models;
	using App2_2019.Services;
	using App2_2019.Views;
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows.Input;
	using Xamarin.Forms;

	public class SaveInsuranceCommand : ICommand, System.ComponentModel.INotifyPropertyChanged {
		private bool isSaving = false;

		public bool IsSaving {
			get { return isSaving; }
			set {
				isSaving = value;
				OnPropertyChanged("IsSaving");
			}
		}

		public void ChangeCanExecute() {
			if (CanExecuteChanged != null) {
				CanExecuteChanged(this, new EventArgs());
			}
		}
		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public event EventHandler OnInsuranceSaved;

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
			var viewModel = (InsuranceViewModel)parameter;

			// Validation runs before the IsSaving check, so an invalid form still shows its
			// message while a save is pending.
			if (viewModel.ValidateInsurance()) {
				
				if (IsSaving) {
					return;
				}

				var insurance = viewModel.GetInsurance();
				var message = new ApiResponseMessage();

				IsSaving = true;

				if (viewModel.IsEditing) {
					message = await InsuranceFactory.UpdateInsurance(insurance);	
				} else {
					message = await InsuranceFactory.SaveInsurance(insurance);
				}

				// Code 0 is treated as success here, and every code other than 0 and 401 is shown
				// as an error with its message.
				if(message.Code == 401) {
					App.Instance.MainPage = new LoginPage();
				} else if (message.Code == 0) {
					IsSaving = false;

					// The navigation stack is checked first and then the modal stack, so the pop
					// matches whichever stack holds the page.
					if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AddInsurancePage))) {
						await App.Navigation.PopAsync();
					} else {
						if (App.Navigation.ModalStack.Any(x => x.GetType() == typeof(AddInsurancePage))) {
							await App.Navigation.PopModalAsync();
						}
					}

					this.OnInsuranceSaved(this, new EventArgs<object>(parameter));
				} else {
					IsSaving = false;
					await App.Instance.MainPage.DisplayAlert("Error", message.Message, "OK");
				}
			} else {
				viewModel.DisplayValidationMessage();
			}
		}

		/// <summary>
		/// When the argument is omitted, CallerMemberName fills propertyName with the caller's
		/// member name. IsSaving passes its name explicitly.
		/// </summary>
		public void OnPropertyChanged([CallerMemberName]string propertyName = "") {
			var changed = PropertyChanged;
			if (changed == null)
				return;

			changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
