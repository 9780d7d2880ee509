/*
 * Navigation command that pushes the change-password page unless one is already on the navigation
 * stack. It can always execute, ignores its parameter, and passes push failures to the app's
 * exception handler.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class PasswordChangeCommand : ICommand
	{
		public PasswordChangeCommand() { }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public async void Execute(object parameter)
		{
			try
			{
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.ChangePasswordPage)))
				{
					await App.Navigation.PushAsync(new Views.ChangePasswordPage());
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
