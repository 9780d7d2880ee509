using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using App2_2019.Services;
using App2_2019.Models;

namespace App2_2019.ViewModels.Components
{
	public class QuadeRixCommand : ICommand
	{
		public ICollection<MenuOptionParameter> Parameters { get; set; }

		public QuadeRixCommand()
		{
		}

		public QuadeRixCommand(ICollection<MenuOptionParameter> parameters)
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
				// QuadeRixPage needs a signed-in user with a non-blank Document_id. A signed-in
				// user without one goes to the web container as well.
				if (App.Instance.IsAuthenticated && !string.IsNullOrWhiteSpace(App.Instance.UserInfo.Document_id))
				{
					if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.QuadeRixPage)))
					{
						await App.Navigation.PushAsync(new Views.QuadeRixPage());
					}
				}
				else
				{
					// Redirect user if he's not logged in
					if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.WebContainerPage)))
					{
						// The check is by type only, so this is skipped while any web container is
						// stacked, whatever its binding context.
						await App.Navigation.PushAsync(new Views.WebContainerPage() { BindingContext = new QuadeRixViewModel() });
					}
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
