/*
 * Confirms a pending credit card by sending the digits of the entered validation code, the card id
 * and the customer id to CreditCardFactory.Validate. A rejection is shown as an alert. On success,
 * ConfirmCreditCardPage is closed if it is on the modal stack and OnCreditCardConfirmed is raised.
 * IsLoading stops overlapping confirmations.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands.CreditCard;
using App2_2019.Views;
using System;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
	public class CofirmCreditCardPageViewModel : BaseViewModel
	{
		public Command ConfirmCreditCardCommand { get; set; }
		public RequestValidationCodeCommand RequestCodeCommand { get; set; }

		public event EventHandler OnCreditCardConfirmed;

		string creditCardId;
		public string CreditCardId
		{
			get
			{
				return creditCardId;
			}
			set
			{
				creditCardId = value;
				OnPropertyChanged(nameof(CreditCardId));
			}
		}

		string validationCode;
		public string ValidationCode
		{
			get
			{
				return validationCode;
			}
			set
			{
				validationCode = value;
				OnPropertyChanged(nameof(ValidationCode));
			}
		}

		bool isLoading;
		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				isLoading = value;
				OnPropertyChanged(nameof(IsLoading));
			}
		}

		public CofirmCreditCardPageViewModel(string creditCardId)
		{
			Title = Resources.StartupResources.CofirmCreditCardPageTitle;
			CreditCardId = creditCardId;
			RequestCodeCommand = new RequestValidationCodeCommand(creditCardId, "");
			ConfirmCreditCardCommand = new Command(ConfirmCreditCard);
		}

		public async void ConfirmCreditCard()
		{
			try
			{
				// A tap while a confirmation is in progress is ignored.
				if (IsLoading)
					return;

				IsLoading = true;

				if (!IsValidConfirmationPage())
				{
					IsLoading = false;
					DisplayValidationMessage();
					return;
				}

				// Only digits are sent, so an entry of 12-34 5 becomes 12345.
				var validationCode = new string(this.validationCode.Where(c => char.IsDigit(c)).ToArray()) ?? "";

				var confirmationRespose = await CreditCardFactory.Validate(CreditCardId, validationCode, App.Instance.UserInfo.CustomerId);

				if (!confirmationRespose.IsValid)
				{
					IsLoading = false;
					await App.DisplayAlert("Confirmar tarjeta", confirmationRespose.Message, "OK");
					return;
				}

				// The modal is popped only when a ConfirmCreditCardPage is on the stack.
				if (App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ConfirmCreditCardPage)))
				{
					await App.Navigation.PopModalAsync();
				}

				// The event is raised with a null sender and empty arguments, after any pop has
				// completed.
				OnCreditCardConfirmed.Invoke(null, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				await App.HandleConnectionException(ex);
			}
			finally
			{
				IsLoading = false;
			}
		}

		public bool IsValidConfirmationPage()
		{
			// Errors is cleared first, and the only check is that the validation code is not empty
			// or whitespace.
			Errors.Clear();

			if (string.IsNullOrWhiteSpace(ValidationCode))
			{
				Errors.Add($"{string.Format(Resources.StartupResources.NullOrWhiteSpaceErrorMessage, "Código de validación")}");
			}

			return !Errors.Any();
		}
	}
}
