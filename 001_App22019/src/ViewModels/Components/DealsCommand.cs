/*
 * Navigation command that opens a store page built from its menu parameters. It skips the push
 * when a store page is already on the navigation stack. It can always execute, and exceptions from
 * the push are passed to the app's handler.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
    public class DealsCommand : ICommand
    {
        public ICollection<MenuOptionParameter> Parameters { get; set; }

        public DealsCommand()
        {
        }

        public DealsCommand(ICollection<MenuOptionParameter> parameters)
        {
            Parameters = parameters;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                // The check looks only at the page type, so a store page opened with other
                // parameters also blocks this one.
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(StorePage)))
                {
                    await App.Navigation.PushAsync(new StorePage(Parameters));
                }
            }
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }
    }
}
