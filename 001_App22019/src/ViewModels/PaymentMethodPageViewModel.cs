// Tabs of PaymentMethodPage: cash and card (a pickup order opens on the card tab).
using System.Collections.Generic;
using App2_2019.Resources;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class PaymentMethodPageViewModel : BaseViewModel
    {
        #region properties
        private MethodPageItem currentPage;
        private int position;
        private bool isVisible;
        #endregion

        #region encapsulation
        public IList<MethodPageItem> Pages { get; }
        public MethodPageItem CurrentPage
        {
            get => currentPage;
            set
            {
                currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
                Position = Pages.IndexOf(value);
                // Adding a card only makes sense on the card tab.
                IsVisible = Position == 1;
            }
        }
        public int Position
        {
            get => position;
            set
            {
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        #endregion

        #region commands
        public Command AddCommand { get; }
        #endregion

        public PaymentMethodPageViewModel()
        {
            Title = StartupResources.PaymentMethodPageTitle;
            Pages = new List<MethodPageItem>
            {
                new MethodPageItem { ViewTitle = "Efectivo" },
                new MethodPageItem { ViewTitle = "Tarjeta" }
            };
            // The card list's add flow: card form, then the confirmation of the new card.
            AddCommand = new Command(() => new CreditCardListViewModel().GoToCreditCardPage());
        }
    }
}
