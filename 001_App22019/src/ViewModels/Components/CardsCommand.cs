/*
 * Navigation command that pushes the credit card list page unless one is already on the navigation
 * stack. It can always execute, and any failure during the push goes to the app's shared exception
 * handler.
 */
using System;
using System.Windows.Input;
using System.Linq;
using Xamarin.Forms;
using App2_2019.Models;
using Newtonsoft.Json.Linq;

namespace App2_2019.ViewModels.Components
{
	public class CardsCommand : ICommand
	{
		public CardsCommand() { }
		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public async void Execute(object parameter)
		{
			try
			{
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.CreditCardListPage)))
				{
					await App.Navigation.PushAsync(new Views.CreditCardListPage());
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
