/*
 * Routes list selection to the view model: picking an item whose Enabled is false clears the
 * selection; otherwise the PaymentMethodsViewModel bound as context handles it.
 */
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentMethodsPaymentPage : ContentPage
    {
        public PaymentMethodsPaymentPage()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, which creates paymentMethodsList.
            paymentMethodsList.SelectionChanged += OnSelectPaymentMethod;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = BindingContext as PaymentMethodsViewModel;
        }

        public void OnSelectPaymentMethod(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                var item = (sender as CollectionView).SelectedItem;

                if (item != null)
                {
                    if (!(item as ViewModels.PaymentMethodViewModel).Enabled)
                    {
                        // Clearing the selection raises SelectionChanged again, but SelectedItem
                        // is then null, so that second call does nothing.
                        paymentMethodsList.SelectedItem = null;

                        return;
                    }

                    (BindingContext as PaymentMethodsViewModel).OnSelectPaymentMethod();
                }
            }
        }
    }
}
