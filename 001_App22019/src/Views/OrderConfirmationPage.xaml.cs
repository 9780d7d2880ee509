/*
 * Shows an order confirmation page whose XAML bindings read from a view model built from the title
 * and order status passed to the constructor.
 */
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderConfirmationPage : ContentPage
    {
        public OrderConfirmationPage(string confirmationTitle,bool orderStatus)
        {
            InitializeComponent();
            BindingContext = new OrderConfirmationViewModel(confirmationTitle,orderStatus);
        }
    }
}
