/*
 * Navigation command that pushes the edit-profile page unless one is already on the navigation
 * stack. It can always execute and reports push failures through the app's exception handler.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class UserProfileCommand : ICommand
	{
		public UserProfileCommand()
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
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(EditProfilePage)))
				{
					await App.Navigation.PushAsync(new EditProfilePage());
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
