// Tabs of PaymentMethodPage: cash and card (a pickup order opens on the card tab).
using System.Collections.Generic;
using App2_2019.Resources;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class PaymentMethodPageViewModel : MethodPagesViewModel
    {
        #region commands
        public Command AddCommand { get; }
        #endregion

        // Adding a card only makes sense on the card tab.
        public PaymentMethodPageViewModel()
            : base(new List<MethodPageItem>
                   {
                       new MethodPageItem { ViewTitle = "Efectivo" },
                       new MethodPageItem { ViewTitle = "Tarjeta" }
                   }, 1)
        {
            Title = StartupResources.PaymentMethodPageTitle;
            // The card list's add flow: card form, then the confirmation of the new card.
            AddCommand = new Command(() => new CreditCardListViewModel().GoToCreditCardPage());
        }
    }
}
