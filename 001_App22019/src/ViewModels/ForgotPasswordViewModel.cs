/*
 * Collects an email address and asks AccountFactory to send a password reset mail to it.
 * ResetPasswordCommand is enabled only for a non-blank address that passes IsValidEmail, and it is
 * rechecked each time Email changes. On success it closes the modal page and then shows a
 * confirmation on the main page; on failure the connection handler reports the error. IsLoading
 * covers the request.
 */
using App2_2019.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private string email;
        private bool isLoading;

        #region properties
        public string Email
        {
            get => email;
            set
            {
                email = value;
                // Telling the command to recheck CanExecute here keeps the button in step with
                // each edit of the address.
                OnPropertyChanged("Email");
                ((Command)ResetPasswordCommand).ChangeCanExecute();
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }
        #endregion
        public ForgotPasswordViewModel()
        {
            ResetPasswordCommand = new Command(ResetPassword, CanExecute);
        }

        #region commands
        public ICommand ResetPasswordCommand { get; set; }
        #endregion

        #region commands implementation
        /// <summary>
        /// A blank or whitespace-only value is rejected before IsValidEmail from the base class is
        /// called.
        /// </summary>
        private bool CanExecute(object parameter)
        {
            if (string.IsNullOrWhiteSpace(Email))
                return false;

            if (!IsValidEmail(Email))
                return false;

            return true;
        }

        private async void ResetPassword(object parameter)
        {
            IsLoading = true;
            try
            {
                await AccountFactory.ResetPassword(Email);
                // close the forgot password page
                await App.Navigation.PopModalAsync();
                // The alert is shown on MainPage because the modal page has already been closed by
                // this point.
                await App.Instance.MainPage.DisplayAlert("Reestablecer Contraseña", "Correo enviado satisfactoriamente.", "Aceptar");
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                await App.HandleConnectionException(ex);
            }
            IsLoading = false;
        }
        #endregion
    }
}
