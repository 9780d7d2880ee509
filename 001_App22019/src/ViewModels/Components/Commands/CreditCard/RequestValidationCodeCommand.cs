/*
 * Requests a validation code from CreditCardFactory for the card id given at construction. Without
 * a stored CVV, it prompts the user for one and shows the returned message. With a stored CVV, it
 * sends that value directly and shows nothing.
 */
namespace App2_2019.ViewModels.Components.Commands.CreditCard {
	using App2_2019.Services;
	using System;
	using System.Windows.Input;

	public class RequestValidationCodeCommand : ICommand {
		public event EventHandler CanExecuteChanged;

		public bool IsRunning { get; set; }
		public string CreditCardId { get; set; }
		public string Cvv { get; set; }

		public RequestValidationCodeCommand(string creditCardId, string cvv = "") {
			this.CreditCardId = creditCardId;
			this.Cvv = cvv;
		}

		public bool CanExecute(object parameter) {
			return !string.IsNullOrWhiteSpace(this.CreditCardId);
		}

		public async void Execute(object parameter) {
			// IsRunning stops overlapping runs while an earlier request is still being awaited.
			if (IsRunning) {
				return;
			}
			IsRunning = true;

			try {
				if(string.IsNullOrWhiteSpace(Cvv)) {
					string cvvInput = await App.Instance.MainPage.DisplayPromptAsync("Especifique su cvv:", "Insertar cvv para generar código de validación:", "OK", "Cancel", "Ej. 123", -1, keyboard: Xamarin.Forms.Keyboard.Numeric);
					// Only input of 3 or 4 characters is sent. For example, "123" passes, while
					// "12" or a cancelled prompt, which returns null, sends nothing.
					if (!string.IsNullOrWhiteSpace(cvvInput) && cvvInput.Length >= 3 && cvvInput.Length <= 4) {
						var apiCall = await CreditCardFactory.RequestValidationCode(this.CreditCardId, cvvInput);

						if (!string.IsNullOrWhiteSpace(apiCall.Message)) {
							await App.DisplayAlert("Código de verificación", apiCall.Message, "OK");
						}
					}
				} else {
					await CreditCardFactory.RequestValidationCode(this.CreditCardId, this.Cvv);
				}

				
			} catch (Exception ex) {
				await App.HandleConnectionException(ex);
			} finally {
				// It is reset in finally so that a failed request does not leave the command
				// blocked.
				IsRunning = false;
			}
		}
	}
}
