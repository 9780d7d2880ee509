/*
 * Navigation command that opens a generic item list page with its menu parameters when no such
 * page is on the navigation stack. It reports itself executable only when the parameters include a
 * ListName key. Failures during the push go to the app's exception handler.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.Views;
using System.Linq;

namespace App2_2019.ViewModels.Components
{
    public class GenericProductsCommand : ICommand
    {
        public ICollection<MenuOptionParameter> Parameters { get; set; }

        public GenericProductsCommand() { }
		public GenericProductsCommand(ICollection<MenuOptionParameter> parameters)
		{
			Parameters = parameters;
		}

		public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Execute does not repeat this check, so a direct call still pushes the page.
            return Parameters.Any(x => x.Key == "ListName");
        }

        public async void Execute(object parameter)
        {
            try
            {
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(GenericItemListPage)))
				{
					await App.Navigation.PushAsync(new GenericItemListPage(Parameters));
				}
			}
            catch (Exception ex)
            {
                App.Instance.HandleException(ex);
            }
        }
    }
}
