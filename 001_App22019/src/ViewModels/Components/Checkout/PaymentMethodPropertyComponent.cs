/*
 * Drives the checkout row for choosing a payment method. Tapping it opens the payment methods page
 * with a fresh view model whose OnPaymentMethodSelected event calls SetPaymentMethod. That method
 * stores the view model as Value, pops the page if present, revalidates the checkout's payment
 * method and raises this component's own OnPaymentMethodSelected. The row subtitle is derived from
 * Value's selected item.
 */
using System;
using System.Linq;
using App2_2019.ViewModels.Components.Checkout;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Checkout
{
    public class PaymentMethodPropertyComponent : PagePropertyBaseComponent
    {
        public PaymentMethodsViewModel propertyValue;
        #region Commands
        public Command LookupCommand { get; set; }

        #endregion Commands

        private CheckoutPageViewModel Checkout;
        #region Constructor

        public PaymentMethodPropertyComponent(CheckoutPageViewModel checkout)
        {
            Title = Resources.StartupResources.PaymentMethodPageTitle;
            LookupCommand = new Command(GoToPaymentMethodsPage);
            // Starts with a view model tied to the same checkout so GetDescription has an object
            // to read; with no selected item it shows the placeholder.
            Value = new PaymentMethodsViewModel(checkout);
            Checkout = checkout;
            GetDescription();
        }

        #endregion Constructor

        #region Properties

        public PaymentMethodsViewModel Value {
            get => propertyValue;
            set
            {
                propertyValue = value;
                OnPropertyChanged(nameof(Value));
                GetDescription();
            }
        }

        #endregion Properties

        #region Events

        public event EventHandler OnPaymentMethodSelected;

        #endregion Events

        public async void GoToPaymentMethodsPage()
        {
            // Each tap builds and subscribes a new view model, but the page is pushed only when
            // none of its type is already on the stack.
            var viewModel = new PaymentMethodsViewModel(Checkout);
            viewModel.OnPaymentMethodSelected += SetPaymentMethod;
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.PaymentMethodsPaymentPage)))
            {
                await App.Navigation.PushAsync(new Views.PaymentMethodsPaymentPage() { BindingContext = viewModel});
            };
        }

        public async void SetPaymentMethod(object parameter, PaymentMethodsViewModel payment)
        {
            if (payment == null)
            {
                return;
            }

            Value = payment;

            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.PaymentMethodsPaymentPage)))
            {
                await App.Navigation.PopAsync();
            }

            Checkout.ValidatePaymentMethod();
            OnPaymentMethodSelected.Invoke(null, EventArgs.Empty);
        }

        public void GetDescription()
        {
            if (Value != null && Value.SelectedItem != null)
            {
                // For items of Type 2 the subtitle keeps just the last four characters of
                // Description, e.g. a Description ending in 4321 gives "Tarjeta 4321"; other types
                // show Description as is, or empty text when it is null.
                if (Value.SelectedItem.Type == 2)
                {
                    Subtitle = "Tarjeta " + Value.SelectedItem.Description.Substring(Value.SelectedItem.Description.Length - 4, 4);
                }
                else
                {
                    Subtitle = Value.SelectedItem.Description ?? "";
                }
            }
            else {
                Subtitle = "Selecciona un método de pago.";
                Description = string.Empty;
                Note = string.Empty;
            }
        }
    }
}
