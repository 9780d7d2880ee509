/*
 * Navigation command that builds a category page bound to a grid component made from the menu
 * parameters it holds, then pushes that page with animation. Failures go to the app's exception
 * handler.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class CategoryCommand : ICommand
	{
		public ICollection<MenuOptionParameter> Parameters { get; set; }

		public CategoryCommand()
		{
		}

		public CategoryCommand(ICollection<MenuOptionParameter> parameters)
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
				// No stack check is made here, so each execution pushes another category page.
				var categoryPage = new CategoryPage()
				{
					BindingContext = new CategoryItemGridComponent(Parameters),
				};
				await App.Navigation.PushAsync(categoryPage, true);
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
