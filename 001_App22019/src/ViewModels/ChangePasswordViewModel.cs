/*
 * Backs the change-password form. ChangePassword first checks both fields locally and fills the
 * inherited Errors list. When the check fails, it calls DisplayValidationMessage and makes no
 * request. Valid input goes to AccountFactory.ChangePassword; success shows an alert and pops the
 * page, and failure goes to the app's connection handler.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Resources;
using App2_2019.Services;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        string password;
        string confirmationPassword;
        bool isLoading;

        public ChangePasswordViewModel()
        {
            Title = StartupResources.ChangePasswordPageTitle;
            // CanExecute always returns true, so the button stays enabled; the setters'
            // ChangeCanExecute calls only make the command query it again.
            ChangePasswordCommand = new Command(ChangePassword, CanExecute);
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                OnPropertyChanged("Password");
                ((Command)ChangePasswordCommand).ChangeCanExecute();
            }
        }

        public string ConfirmationPassword
        {
            get
            {
                return confirmationPassword;
            }
            set
            {
                confirmationPassword = value;
                OnPropertyChanged("ConfirmationPassword");
                ((Command)ChangePasswordCommand).ChangeCanExecute();
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ICommand ChangePasswordCommand { get; set; }

        bool CanExecute(object parameter)
        {
            return true;
        }

        async void ChangePassword(object parameter)
        {
            if (ValidatePassword())
            {
                IsLoading = true;
                try
                {
                    await AccountFactory.ChangePassword(Password, ConfirmationPassword);
                    // IsLoading is cleared before the alert so the busy indicator stops while the
                    // message is shown.
                    IsLoading = false;
                    await App.DisplayAlert("Cambiar Contraseña", "Contraseña actualizada correctamente.", "OK");
                    await App.Navigation.PopAsync();
                }
                catch (Exception ex)
                {
                    IsLoading = false;
                    await App.HandleConnectionException(ex);
                }
                // Resets the flag after either the success path or the catch.
                IsLoading = false;
            }
            else
            {
                DisplayValidationMessage();
            }
        }

        /// <summary>
        /// Collects every error instead of stopping at the first. Both fields null gives two
        /// blank-field messages and no mismatch. Null against "" gives three messages, because null
        /// != "". The match check is ordinal and case-sensitive.
        /// </summary>
        bool ValidatePassword()
        {
            // Clearing first keeps messages from an earlier attempt out of this one.
            Errors.Clear();

            if (string.IsNullOrWhiteSpace(Password))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Nueva Contraseña"));
            }

            if (string.IsNullOrWhiteSpace(ConfirmationPassword))
            {
                Errors.Add(string.Format(StartupResources.NullOrWhiteSpaceErrorMessage, "Confirmar Nueva Contraseña"));
            }

            if (Password != ConfirmationPassword)
            {
                Errors.Add(string.Format(StartupResources.NoMatchingPasswordErrorMessage));
            }

            return !Errors.Any();
        }
    }
}
