/*
 * Implements a menu command that opens WebContainerPage bound to a new AyudamedViewModel. The page
 * is pushed on the app-wide navigation stack only when no WebContainerPage is already present, and
 * the command is always enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class AyudamedCommand : ICommand
    {
        #region Properties

        public INavigation Navigation { get; set; }

        public ICollection<MenuOptionParameter> Parameters { get; set; }

        #endregion

        #region Constructors

        public AyudamedCommand()
        {
        }

        public AyudamedCommand(ICollection<MenuOptionParameter> parameters)
        {
            Parameters = parameters;
            // Takes the value of the entry keyed "Navigation" and casts it to INavigation, so the
            // collection needs such an entry holding an INavigation. Execute itself navigates
            // through App.Navigation.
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
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(WebContainerPage)))
            {
                // A fresh view model is created on every push.
                await App.Navigation.PushAsync(new WebContainerPage()
                {
                    BindingContext = new AyudamedViewModel()
                });
            }
        }

        #endregion
    }
}
