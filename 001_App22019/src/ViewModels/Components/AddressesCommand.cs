/*
 * Implements a menu command that opens the address list. Execute pushes AddressListPage onto the
 * app-wide navigation stack unless one is already there, and sends any navigation error to the
 * app's exception handler; CanExecute always returns true.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class AddressesCommand : ICommand
    {
        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Methods

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AddressListPage)))
                {
                    await App.Navigation.PushAsync(new AddressListPage());
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }

        #endregion
    }
}
