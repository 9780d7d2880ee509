/*
 * Implements a menu command that pushes BranchListPage onto the app-wide navigation stack unless
 * one is already there. It is always enabled and reports failures to the app's exception handler.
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
    public class BranchListCommand : ICommand
    {
        #region Properties

        public INavigation Navigation { get; set; }

        public ICollection<MenuOptionParameter> Parameters { get; set; }

        #endregion

        #region Constructors

        public BranchListCommand()
        {
        }

        public BranchListCommand(ICollection<MenuOptionParameter> parameters)
        {
            Parameters = parameters;
            // The collection needs an entry keyed "Navigation" holding an INavigation; Execute
            // navigates through App.Navigation instead.
            Navigation = (INavigation)Parameters.FirstOrDefault(x => x.Key == "Navigation").Value;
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
                // The whole stack is searched, so a branch list anywhere below the top also blocks
                // the push.
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(BranchListPage)))
                {
                    await App.Navigation.PushAsync(new BranchListPage());
                }
            }
            catch (Exception ex) {
                // Catching here matters because Execute is async void, and an escaped exception
                // would not reach the caller.
                App.Instance.HandleException(ex);
            }
        }

        #endregion
    }
}
