namespace App2_2019.ViewModels.Components.Commands.Cart {
	using System;
	using System.Windows.Input;

	/// <summary>
	/// Raises a product's quantity by one, never above MaxValue, and writes the new value to
	/// AppCart.
	/// </summary>
	public class IncreaseQuantityCommand : ICommand {
		public int MaxValue { get; set; }

		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Without a limit the cap is int.MaxValue; the strict check below keeps the increment from
		/// overflowing.
		/// </summary>
		public IncreaseQuantityCommand() : this(int.MaxValue) { }

		public IncreaseQuantityCommand(int maxValue) {
			this.MaxValue = maxValue;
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
		/// <param name="parameter">Parameter.</param>
		public void Execute(object parameter) {
			var option = parameter as Interfaces.IProduct;
			if (option == null) {
				throw new ArgumentException("Invalid parameter.");
			}

			int quantity = GetQuantity(option);
			// The comparison is strict: with MaxValue 5, a quantity of 4 becomes 5 and a quantity
			// of 5 stays 5.
			if (quantity < this.MaxValue) {
				SetQuantity(option, ++quantity);
			}
		}

		private int GetQuantity(object parameter) {
			var option = parameter as Interfaces.IProduct;
			if (!(parameter is Interfaces.IProduct)) {
				throw new ArgumentException("Invalid parameter.");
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
