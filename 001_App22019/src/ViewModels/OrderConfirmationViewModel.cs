/*
 * Backs the result screen shown after an order: the status flag picks success or denial, and the
 * submit command closes the modal, returning to the root page only on success.
 */
using System;

namespace App2_2019.ViewModels
{
    public class OrderConfirmationViewModel : BaseViewModel
    {
        public OrderConfirmationViewModel(string confirmationTitle, bool orderStatus)
        {
            ConfirmationSubmitCommand = new Xamarin.Forms.Command(Execute);

            if(!string.IsNullOrEmpty(confirmationTitle))
            {
                ConfirmationTitle = confirmationTitle;
            }

            // IsSuccess and IsDenied always end up opposite; a null or empty title leaves
            // ConfirmationTitle null.
            if (orderStatus)
            {
                IsSuccess = orderStatus;
                IsDenied = false;
            }else
            {
                IsSuccess = false;
                IsDenied = true;
            }
        }

        public string ConfirmationTitle { get; set; }

        public bool IsSuccess { get; set; }

        public bool IsDenied { get; set; }

        public Xamarin.Forms.Command ConfirmationSubmitCommand { get; set; }

        public async void Execute()
        {
              if (IsSuccess)
              {
                await App.Navigation.PopModalAsync();
                // Runs after the modal closes, so the page stack underneath returns to its root.
                await App.Navigation.PopToRootAsync();
              }else
              {
                await App.Navigation.PopModalAsync();
              }
        }
    }

}
