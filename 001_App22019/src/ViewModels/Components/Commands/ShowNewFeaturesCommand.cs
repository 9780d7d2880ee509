/*
 * Presents the checkout walkthrough as a modal page bound to this command, which provides the
 * image list and the close command. Execute with a non-null parameter opens the page unless one is
 * already in the modal stack. With null it opens only while App.Instance.CheckoutNewFeaturesShowed
 * is false. ClosePage sets that flag to true, persists it along with the rest of the setup info,
 * and pops the modal stack.
 */
namespace App2_2019.ViewModels.Components.Commands {
	using App2_2019.Models;
	using App2_2019.Views;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Input;
	using Xamarin.Forms;

	public class ShowNewFeaturesCommand : ICommand {
		
		public ShowNewFeaturesCommand() {
			// The walkthrough page can bind to ClosePageCommand, so ClosePage is how it marks
			// itself as seen and closes.
			ClosePageCommand = new Command(new Action<object>(ClosePage));
			Images = new List<string>() {
				"ck_intro.png",
				"ck_step_1.png",
				"ck_step_2.png",
				"ck_step_3.png",
				"ck_step_4.png",
				"ck_step_5.png"				
			};
		}

		/// <summary>
		/// Raised when the Command's CanExecute value changes.
		/// </summary>
		public event EventHandler CanExecuteChanged;
		public Command ClosePageCommand { get; set; }
		public List<string> Images { get; set; }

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
			// A non-null parameter shows the walkthrough regardless of the flag, while null shows
			// it only until it has been marked as seen.
			if (parameter != null) {
				var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(NewFeaturesPresentationPage));

				// This stack check stops repeated calls from stacking several copies of the
				// presentation page.
				if (!isPageInStack) {
					var page = new NewFeaturesPresentationPage() {
						BindingContext = this
					};

					await App.Navigation.PushModalAsync(page);
				}
			} else {
				if (App.Instance.CheckoutNewFeaturesShowed == false) {
					var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(NewFeaturesPresentationPage));

					if (!isPageInStack) {
						var page = new NewFeaturesPresentationPage() {
							BindingContext = this
						};

						await App.Navigation.PushModalAsync(page);
					}
				}
			}
		}

		public async void ClosePage(object parameter) {
			// Marcar parametro de presentación 
			App.Instance.CheckoutNewFeaturesShowed = true;
			// Every field is copied from App.Instance, so the token, the user info and the credit
			// card walkthrough flag are saved together with the changed checkout flag.
			App.Instance.SaveSetupInfo(new SetupInfo {
				TokenInfo = App.Instance.TokenInfo,
				UserInfo = App.Instance.UserInfo,
				CheckoutNewFeaturesShowed = App.Instance.CheckoutNewFeaturesShowed,
				CreditCardNewFeaturesShowed = App.Instance.CreditCardNewFeaturesShowed
			});

			var isPageInStack = App.Navigation.ModalStack.Any(x => x.GetType() == typeof(NewFeaturesPresentationPage));
			
			// The pop only happens while a presentation page is somewhere in the modal stack.
			if (isPageInStack) {
				await App.Navigation.PopModalAsync();
			}
		}
	}
}
