/*
 * Code-behind for a page that binds a new PaymentMethodPageViewModel and, on its first appearance
 * for a pick-up checkout, moves the carousel to the second page without animation.
 */
using System;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentMethodPage : ContentPage {
        private bool IsFirstAppearing;
        public PaymentMethodPage() {
            InitializeComponent();
            BindingContext = new PaymentMethodPageViewModel();
            IsFirstAppearing = true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = (PaymentMethodPageViewModel)BindingContext;
            // The flag is cleared only inside this branch, so later appearances keep the user's
            // position, and other delivery types stay on the default page.
            if (App.Checkout.DeliveryMethodType == Models.DeliveryMethodType.PickUp && IsFirstAppearing)
            {
                carousel.CurrentItem = viewModel.Pages[1];
                carousel.ScrollTo(1, position: ScrollToPosition.Center, animate: false);
                IsFirstAppearing = false;
            }
        }
    }
}
