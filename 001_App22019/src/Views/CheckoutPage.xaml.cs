// Code-behind of the checkout page: creates the CheckoutPageViewModel and asks whether the sale is allowed.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPage : ContentPage
    {
        public CheckoutPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the first appearance creates the view model; returning from the delivery,
            // payment or insurance pages keeps the choices made there.
            if (BindingContext == null)
            {
                BindingContext = new CheckoutPageViewModel();
                ((CheckoutPageViewModel)BindingContext).AmountDetails.GetCheckoutStatus();
            }
        }
    }
}
