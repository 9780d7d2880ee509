namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Models;
	using App2_2019.ViewModels.LookupModals;
	using App2_2019.Views;
	using System;
	using System.Linq;
	using System.Windows.Input;

	/// <summary>
	/// Opens the states lookup modal and forwards the chosen state through OnStateSelected.
	/// </summary>
	public class StatesLookupCommand : ICommand {
		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;
		public event EventHandler<State> OnStateSelected;

		/// <summary>
		/// Determines whether this instance can execute the specified parameter.
		/// Returns false while the states lookup page is open.
		/// </summary>
		/// <returns>False if the states lookup page is already open; otherwise true.</returns>
		/// <param name="parameter">Parameter.</param>
		public bool CanExecute(object parameter) {
			var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(StatesLookupPage));

			if (isPageInStack) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		public async void Execute(object parameter) {
			// Execute repeats the check because a caller may invoke it without asking CanExecute
			// first.
			var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(StatesLookupPage));

			if (!isPageInStack) {
				var vm = new StatesLookupViewModel();
				// Copies the handlers present at this moment; handlers added to this command
				// afterwards do not reach this page's view model.
				vm.OnStateSelected += this.OnStateSelected;

				var page = new StatesLookupPage() {
					BindingContext = vm
				};

				await App.Navigation.PushModalAsync(page, true);
			}
		}
	}
}
