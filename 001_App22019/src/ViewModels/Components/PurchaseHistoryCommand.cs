/*
 * Navigation command that pushes the purchase history page unless one is already on the navigation
 * stack. It can always execute, ignores its parameter, and passes push failures to the app's
 * exception handler.
 */
using System;
using System.Windows.Input;
using System.Linq;
using Xamarin.Essentials;
using App2_2019.Models;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class PurchaseHistoryCommand : ICommand
	{
		public PurchaseHistoryCommand()
		{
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
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.PurchaseHistoryPage)))
				{
					await App.Navigation.PushAsync(new Views.PurchaseHistoryPage());
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
