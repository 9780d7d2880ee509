/*
 * Navigation command that pushes the insurance list page when none is already on the navigation
 * stack. It can always execute and ignores its parameter. Exceptions from the push are handed to
 * the app's exception handler.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using App2_2019.Helpers;
using System.Linq;
using App2_2019.Services;
using Plugin.Media.Abstractions;
using Plugin.Media;
using App2_2019.Models;
using ZXing.Net.Mobile.Forms;

namespace App2_2019.ViewModels.Components
{
	public class InsurancesCommand : ICommand
	{
		public InsurancesCommand() { }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public async void Execute(object parameter)
		{
			try
			{
				if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.InsuranceListPage)))
				{
					await App.Navigation.PushAsync(new Views.InsuranceListPage());
				}
			}
			catch (Exception ex)
			{
				App.Instance.HandleException(ex);
			}
		}
	}
}
