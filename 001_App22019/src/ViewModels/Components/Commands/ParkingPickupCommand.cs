namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Models;
	using System;
	using System.Windows.Input;
	using App2_2019.Views;
	using System.Linq;

	/// <summary>
	/// Opens the parking pickup form while the customer has not yet arrived, and the read-only
	/// pickup detail page after arrival.
	/// </summary>
	public class ParkingPickupCommand : ICommand {
		public OrderDetailViewModel OrderDetail { get; set; }

		public ParkingPickupCommand() { }

		public ParkingPickupCommand(OrderDetailViewModel viewModel) {
			this.OrderDetail = viewModel;
		}

		public ParkingPickupCommand(OrderDetail viewModel) {
			this.OrderDetail = OrderDetailViewModel.GetOrderFromData(viewModel);
		}

		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Determines whether this instance can execute the specified parameter.
		/// Always returns true.
		/// </summary>
		/// <returns>Always returns true.</returns>
		/// <param name="parameter">Parameter.</param>
		public bool CanExecute(object parameter) {
			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		public async void Execute(object parameter) {
			try {
				// Only an order whose customer has not arrived gets the form; any other case goes
				// to the detail page with authorization code, notes and vehicle.
				if (this.OrderDetail != null && !OrderDetail.CustomerArrived) {
					var vm = new ParkingPickupFormViewModel() {
						OrderId = OrderDetail.OrderId
					};

					// The arrival is kept on the order, so a later tap opens the detail page with the
					// confirmation code (the sender), the notes and the vehicle.
					vm.OnCustomerArrived += (e, args) => {
						OrderDetail.CustomerArrived = true;
						OrderDetail.AuthorizationCode = (string)e;
						OrderDetail.PickupNotes = vm.PickupNotes;
						OrderDetail.PickupVehicle = vm.PickupVehicle;
					};

					// Repeated taps do not push a second form page while one is already on the
					// stack.
					var isPageInStack = App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ParkingPickupFormPage));

					if (!isPageInStack) {
						await App.Navigation.PushAsync(new ParkingPickupFormPage() {
							BindingContext = vm
						});
					}
				} else {
					var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ParkingPickupDetailPage));

					if (!isPageInStack) {
						await App.Navigation.PushModalAsync(new ParkingPickupDetailPage() {
							BindingContext = new ParkingPickupDetailViewModel(OrderDetail.AuthorizationCode, OrderDetail.PickupNotes, OrderDetail.PickupVehicle)
						});
					}
				}
			} catch (Exception ex) {
				// Execute is async void and nothing awaits it, so errors must be handled here.
				App.Instance.HandleException(ex);
			}
		}
	}
}
