/*
 * Navigation command that pushes a store page built from its menu parameters, with animation,
 * unless a store page is already on the navigation stack. The check compares only the page type,
 * so a store page with other parameters also blocks the push. It can always execute, and push
 * failures go to the app's exception handler.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class StoreCommand : ICommand
	{
		public ICollection<MenuOptionParameter> Parameters { get; set; }

		public StoreCommand()
		{
		}

		public StoreCommand(ICollection<MenuOptionParameter> parameters)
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
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(StorePage)))
				{
					await App.Navigation.PushAsync(new StorePage(Parameters), true);
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
