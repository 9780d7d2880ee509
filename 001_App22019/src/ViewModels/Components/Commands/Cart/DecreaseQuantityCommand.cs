namespace App2_2019.ViewModels.Components.Commands.Cart {
	using System;
	using System.Windows.Input;

	/// <summary>
	/// Lowers a product's quantity by one, never below MinValue, and writes the new value to
	/// AppCart.
	/// </summary>
	public class DecreaseQuantityCommand : ICommand {
		public int MinValue { get; set; }

		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Without a limit the floor is int.MinValue, so only that value stops a decrease.
		/// </summary>
		public DecreaseQuantityCommand(): this(int.MinValue) { }

		public DecreaseQuantityCommand(int minValue) {
			this.MinValue = minValue;
		}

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
		/// <param name="parameter">Parameter is the product whose quantity is decreased.</param>
		public void Execute(object parameter) {
			
			var option = parameter as Interfaces.IProduct;
			if (option == null) {
				throw new ArgumentException("Invalidad parameter.");
			}

			int quantity = GetQuantity(option);
			// The comparison is strict: with MinValue 1, a quantity of 2 becomes 1 and a quantity
			// of 1 stays 1.
			if (quantity > this.MinValue) {
				this.SetQuantity(option, --quantity);
			}
		}

		private int GetQuantity(object parameter) {
			var option = parameter as Interfaces.IProduct;
			if (!(parameter is Interfaces.IProduct)) {
				throw new ArgumentException("Invalidad parameter.");
			}

			return option.Quantity;
		}

		private void SetQuantity(object parameter, int value) {
			var option = parameter as Interfaces.IProduct;

			if (option == null) {
				throw new ArgumentException("Invalidad parameter.");
			}

			option.Quantity = value;
			
			// The cart gets the value just set on the product, so the row and the stored cart hold
			// the same quantity.
			AppCart.SetQuantity(option.ItemId, option.Quantity);
		}
	}
}
