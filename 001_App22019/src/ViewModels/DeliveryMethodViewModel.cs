// Tabs of DeliveryMethodPage: home delivery (index Delivery) and branch pickup (index PickUp).
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.Resources;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class DeliveryMethodViewModel : BaseViewModel
    {
        #region properties
        private readonly DeliveryPageViewModel delivery = new DeliveryPageViewModel();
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
                // Adding an address only makes sense on the delivery tab.
                IsVisible = Position == (int)DeliveryMethodType.Delivery;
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
        public Command AddAddressCommand { get; }
        #endregion

        public DeliveryMethodViewModel()
        {
            Title = StartupResources.DeliveryMethodTitle;
            // Indexed by DeliveryMethodType.
            Pages = new List<MethodPageItem>
            {
                new MethodPageItem { ViewTitle = "Delivery" },
                new MethodPageItem { ViewTitle = "PickUp" }
            };
            AddAddressCommand = new Command(async () => await delivery.GoToAddressPage(null));
        }
    }
}
