/*
 * Opens the detail page for the order whose id is the command parameter. For a signed-in user it
 * fetches the order, converts it with GetOrderFromData and pushes a bound detail page; otherwise
 * it shows an alert. A null order pushes nothing, and errors, including a non-numeric id, go to
 * the connection handler.
 */
using System;
using System.Linq;
using System.Windows.Input;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;

namespace App2_2019.ViewModels.Components
{
	public class OrderDetailCommand : ICommand
	{
		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return parameter != null;
		}

		public async void Execute(object parameter)
		{
			try
			{
				if (parameter == null)
				{
					return;
				}

				if (App.Instance.IsAuthenticated)
				{
					OrderDetail order = await ShoppingFactory.GetOrderById(Int32.Parse(parameter.ToString()));
					if (order != null)
					{
						OrderDetailViewModel orderDetailViewModel = OrderDetailViewModel.GetOrderFromData(order);

						// The order is fetched before this check, so pressing again while a detail
						// page is open still makes the request but pushes nothing.
						if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(OrderDetailPage)))
						{
							OrderDetailPage orderDetailPage = new OrderDetailPage
							{
								BindingContext = orderDetailViewModel
							};
							await App.Navigation.PushAsync(orderDetailPage);
						}
					}
				}
				else
				{
					await App.DisplayAlert("Error", "Debe iniciar sesión en la aplicación para poder ver el detalle de su orden.", "Ok");
				}
			}
			catch (Exception ex)
			{
				await App.HandleConnectionException(ex);
			}
		}
	}
}
