/*
 * Navigation command that opens the health provider filter page modally, bound to a new
 * HealthProviderListViewModel. It checks the modal stack rather than the navigation stack, so
 * pressing it again while that modal is open pushes nothing.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.Helpers;
using App2_2019.Views;
using System.Linq;

namespace App2_2019.ViewModels.Components
{
    public class HealthProvidersCommand : ICommand
    {
        public ICollection<MenuOptionParameter> Parameters { get; set; }

        public HealthProvidersCommand() { }
        public HealthProvidersCommand(ICollection<MenuOptionParameter> parameters)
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
			if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(HealthProviderFilterPage)))
			{
				// A new view model is created on each push, so every opening starts from a fresh
				// instance.
				await App.Navigation.PushModalAsync(new HealthProviderFilterPage { BindingContext = new HealthProviderListViewModel() }, true);
			}
		}
    }
}
