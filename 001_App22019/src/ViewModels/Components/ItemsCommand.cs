/*
 * Navigation command that pushes a store page built from its menu parameters, unless a store page
 * is already on the navigation stack. The stack check compares only the page type, not the
 * parameters. It always reports itself executable and ignores the parameter passed to Execute.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using App2_2019.Models;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class ItemsCommand : ICommand
	{
        public ICollection<MenuOptionParameter> Parameters { get; set; }

		public ItemsCommand()
		{
		}

		public ItemsCommand(ICollection<MenuOptionParameter> parameters)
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
			if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(StorePage)))
			{
				await App.Navigation.PushAsync(new StorePage(Parameters));
			}
		}
	}
}
