namespace App2_2019.ViewModels.Components.Commands {
	using System;
	using System.Windows.Input;
	using Xamarin.Essentials;

	/// <summary>
	/// Opens the platform dialer with the parameter's string form as the number.
	/// </summary>
	public class PhoneDialerCommand : ICommand {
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
		public void Execute(object parameter) {
			string tel = parameter.ToString();
			try {
				// Dialer errors, such as a device without phone support, go to the app-wide
				// handler.
				PhoneDialer.Open(tel);
			} catch(Exception ex) {
				App.Instance.HandleException(ex);
			}
		}
	}
}
