/*
 * Implements a menu command that pushes AlarmListPage onto the app-wide navigation stack when no
 * such page is already on it, reporting failures through the app's exception handler. The command
 * is always enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class AlarmedCommand : ICommand
    {
        #region Properties

        public ICollection<MenuOptionParameter> Parameters { get; set; }

        #endregion

        #region Constructors

        public AlarmedCommand(ICollection<MenuOptionParameter> parameters)
        {
            Parameters = parameters;
        }

        public AlarmedCommand()
        {
        }

        #endregion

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
                // Every page on the stack is checked, not only the top one, so repeated taps never
                // open a second alarm list.
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(AlarmListPage)))
                {
                    await App.Navigation.PushAsync(new AlarmListPage());
                }
            }
            catch (Exception ex)
            {
                // Execute is async void, so catching here keeps an exception from escaping to the
                // caller's synchronization context.
                App.Instance.HandleException(ex);
            }
        }

        #endregion
    }
}
