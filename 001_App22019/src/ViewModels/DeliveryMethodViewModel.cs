// Tabs of DeliveryMethodPage: home delivery (index Delivery) and branch pickup (index PickUp).
using System.Collections.Generic;
using App2_2019.Models;
using App2_2019.Resources;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class DeliveryMethodViewModel : MethodPagesViewModel
    {
        #region properties
        private readonly DeliveryPageViewModel delivery = new DeliveryPageViewModel();
        #endregion

        #region commands
        public Command AddAddressCommand { get; }
        #endregion

        // Pages are indexed by DeliveryMethodType; adding an address only makes sense on the delivery tab.
        public DeliveryMethodViewModel()
            : base(new List<MethodPageItem>
                   {
                       new MethodPageItem { ViewTitle = "Delivery" },
                       new MethodPageItem { ViewTitle = "PickUp" }
                   }, (int)DeliveryMethodType.Delivery)
        {
            Title = StartupResources.DeliveryMethodTitle;
            AddAddressCommand = new Command(async () => await delivery.GoToAddressPage(null));
        }
    }
}
