/*
 * Implements an ICommand that validates a credit card view model, saves the card through
 * CreditCardFactory, then starts a validation-code request for the new card id and CVV. IsLoading
 * raises a property change and blocks re-entry while the async work runs. After saving,
 * OnCreditCardAdded subscribers get the card id as sender, and the navigation stack is popped if
 * an AddCreditCardPage is on it. Invalid input shows the view model's validation message, and
 * exceptions go to the app's connection handler.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using App2_2019.Views;
using App2_2019.Models;
using System.Windows.Input;
using App2_2019.Services;
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components.Commands.CreditCard;

namespace App2_2019.ViewModels
{
    public class AddCreditCardCommand : NotifyPropertyChanged, ICommand
    {
        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public RequestValidationCodeCommand RequestCodeCommand { get; set; }

        public AddCreditCardCommand() { IsLoading = false; }

        public event EventHandler CanExecuteChanged;
        public event EventHandler OnCreditCardAdded;

        public void ChangeCanExecute()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }

        public bool CanExecute(object parameter)
        {
            // A null parameter disables the command, while any other non-null value that is not a
            // CreditCardViewModel throws rather than returning false.
            if (parameter == null) { return false; }

            if (!(parameter is CreditCardViewModel)) { throw new ArgumentException("Invalidad parameter."); }

            return true;
        }

        public async void Execute(object parameter)
        {
            // Execute is async void, so a repeated tap during the awaits below reaches this check
            // and returns at once.
            if (IsLoading) { return; }

            IsLoading = true;
            try
            {
                var viewModel = parameter as CreditCardViewModel;

                if (viewModel == null) { throw new ArgumentException("Invalidad parameter."); }

                bool isValid = viewModel.ValidateCreditCard();
                if (isValid)
                {
                    CreditCard creditCard = viewModel.GetCreditCard();

                    // The returned id is used both for the validation-code request and as the
                    // sender of OnCreditCardAdded.
                    string creditCardId = await CreditCardFactory.AddCreditCard(creditCard);

                    // Replaced on every successful add, so the property always holds the request
                    // command for the most recently added card.
                    RequestCodeCommand = new RequestValidationCodeCommand(creditCardId, creditCard.Cvv);
                    if(RequestCodeCommand.CanExecute(null))
                    {
                        RequestCodeCommand.Execute(null);
                    }

                    FirebaseService.LogPaymentInfo();

                    OnCreditCardAdded(creditCardId, new EventArgs());

                    // PopAsync removes whatever page is on top; the check only ensures an
                    // AddCreditCardPage exists somewhere in the stack.
                    if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AddCreditCardPage)))
                    {
                        await App.Navigation.PopAsync();
                    }
                }
                else
                {
                    viewModel.DisplayValidationMessage();
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            finally
            {
                // Resetting in finally keeps a failed save or network error from leaving the
                // command blocked.
                IsLoading = false;
            }
        }
    }
}
