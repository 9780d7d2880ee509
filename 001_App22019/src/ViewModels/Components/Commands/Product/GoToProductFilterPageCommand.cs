/*
 * Pushes the products filter page, bound to the given parameter, unless one is already in the
 * navigation stack.
 */
namespace App2_2019.ViewModels.Components.Commands.Product {
	using App2_2019.Views;
	using System;
	using System.Linq;
	using System.Windows.Input;

	public class GoToProductFilterPageCommand : ICommand {
		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) {
			return true;
		}

		public async void Execute(object parameter) {
			if (parameter != null) {
				try {
					// The cast throws InvalidCastException for any other parameter type. The catch
					// passes that to App.Instance.HandleException, so nothing is pushed.
					var currentRow = (ProductsFilterPageViewModel)parameter;

					var isPageInStack = App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ProductsFilterPage));

					if (!isPageInStack) {
						await App.Navigation.PushAsync(new ProductsFilterPage() { BindingContext = parameter }, true);
					}
				} catch (Exception ex) {
					App.Instance.HandleException(ex);
				}
			}
		}
	}
}
