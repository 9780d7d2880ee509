/*
 * Drives the checkout row for choosing an insurer. Tapping the row opens the insurance payment
 * page bound to the current Value, whose OnInsuranceApplied event calls SetPropertyValue. That
 * method stores the result, marks the row filled, pops the page if present, revalidates the
 * checkout's payment method and raises OnInsuranceSelected. The subtitle is recomputed from Value
 * each time it is set.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Checkout
{
    public class InsurancePropertyComponent : PagePropertyBaseComponent
    {
        private CheckoutPageViewModel Checkout;
        private InsurancePaymentViewModel propertyValue;

        #region Commands
        public Command LookupCommand { get; set; }
        public Command RemoveValueCommand { get; set; }

        #endregion Commands

        #region Constructor
        public InsurancePropertyComponent(CheckoutPageViewModel checkout, bool allowRemove = false)
        {
            Title = Resources.StartupResources.InsuranceTitle;
            // Value is still null here, so this call shows the placeholder; the Value setter below
            // recomputes it right after.
            GetDescription();
            LookupCommand = new Command(GoToInsurancePage);
            RemoveValueCommand = new Command(() => { OnValueRemoved.Invoke(null, this); });
            Value = new InsurancePaymentViewModel();
            Checkout = checkout;
            AllowRemove = allowRemove;
        }
        #endregion Constructor

        #region Events

        public event EventHandler OnInsuranceSelected;
        public event EventHandler<InsurancePropertyComponent> OnValueRemoved;
        #endregion Events

        #region Properties

        /// <summary>
        /// Setting Value always refreshes Subtitle, so the row text follows the chosen insurer
        /// without a separate call.
        /// </summary>
        public InsurancePaymentViewModel Value { 
            get => propertyValue;
            set
            {
                propertyValue = value;
                OnPropertyChanged(nameof(Value));
                GetDescription();
            }
        }
        #endregion Properties

        public async void GoToInsurancePage()
        {
            // Subscribes on every tap, dropping the earlier subscription first, so SetPropertyValue
            // runs once per apply however often the row is tapped.
            this.Value.OnInsuranceApplied -= SetPropertyValue;
            this.Value.OnInsuranceApplied += SetPropertyValue;
            // Pushes only when no insurance page is already on the stack, so repeated taps don't
            // open copies.
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.InsurancePaymentPage)))
            {
                await App.Navigation.PushAsync(new Views.InsurancePaymentPage() { BindingContext = Value }, true);
            }
        }

        public async void SetPropertyValue(object parameter, InsurancePaymentViewModel selectedValue)
        {
            if (null == selectedValue)
            {
                return;
            }

            Value = selectedValue;
            HasValue = true;
            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.InsurancePaymentPage)))
            {
                await App.Navigation.PopAsync();
            }

            Checkout.ValidatePaymentMethod();
            OnInsuranceSelected.Invoke(null, EventArgs.Empty);
        }

        public void GetDescription()
        {
            // Shows the insurer's name once one is chosen, otherwise the placeholder prompt, which
            // also covers a null Value.
            Subtitle = Value != null && Value.SelectedInsurance != null ? Value.SelectedInsurance.InsurerName : "Selecciona una aseguradora.";
            
        }

    }
}
