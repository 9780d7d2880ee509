/*
 * Holds the credit card commands. DeleteCreditCardCommand asks for confirmation, deletes the card
 * by id through CreditCardFactory, then raises OnCreditCardDeleted with that id so a listening
 * view can drop the card. ConfirmCreditCardCommand has only a constructor and a CanExecuteChanged
 * event.
 */
using System;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Commands
{
    public class ConfirmCreditCardCommand
    {
        public event EventHandler CanExecuteChanged;
        public ConfirmCreditCardCommand()
        {
        }
    }
     public class DeleteCreditCardCommand : ICommand
    {
        public DeleteCreditCardCommand()
        {

        }
        public event EventHandler CanExecuteChanged;
        public event EventHandler<EventArgs<string>> OnCreditCardDeleted;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            // The confirmation comes before the null check, so a null parameter still shows the
            // alert but then does nothing.
            if (await App.Instance.MainPage.DisplayAlert("Eliminar Tarjeta", "¿Estas seguro(a) que deseas eliminar esta tarjeta?", "SI", "NO"))
            {
                if (parameter != null)
                {
                    try
                    {
                        // The parameter's string form serves as the card id, both for the delete
                        // call and for the event argument.
                        var creditCardId = parameter.ToString();
                        await Services.CreditCardFactory.DeleteCreditCard(creditCardId);
                        // The event fires only after the delete call completes without throwing.
                        OnCreditCardDeleted?.Invoke(this, new EventArgs<string>(creditCardId));
                    }
                    catch (WebException ex)
                    {
                        // A 401 replaces the whole main page with LoginPage instead of pushing a
                        // modal. Other WebException statuses get the connection alert.
                        if((ex.Response as HttpWebResponse)?.StatusCode==HttpStatusCode.Unauthorized)
                        {
                            App.Instance.MainPage = new Views.LoginPage();
                        }
                        else
                        {
                            await App.HandleConnectionException(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure gets the same connection handling as a non-401
                        // WebException.
                        await App.HandleConnectionException(ex);
                    }
                }
            }
        }
    }
}
