/*
 * Drives the checkout row for choosing between home delivery and branch pickup. A lookup command
 * opens the delivery or pickup page with a fresh view model. That view model's selection event
 * calls SetSelectedDeliveryMethod, which stores the chosen view model, marks the row filled, pops
 * the method page if present, asks the checkout to validate and raises OnDeliveryMethodSelected.
 * Whether a value counts as selected is computed from the shared App.Checkout delivery type
 * together with the stored Delivery or Pickup selection.
 */
using System;
using System.Linq;
using App2_2019.Models;
using App2_2019.ViewModels;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components.Checkout
{
    public class DeliveryMethodPropertyComponent : PagePropertyBaseComponent
    {
        #region Commands
       
       
        public Command LookupCommand { get; set; }
        public Command RemoveValueCommand { get; set; }

        #endregion Commands

        /// <summary>
        /// Kept so each selection can ask the owning checkout to revalidate its delivery method.
        /// </summary>
        private CheckoutPageViewModel Checkout;
        private DeliveryPageViewModel delivery;
        private PickupPageViewModel pickup;

        #region Constructor

        public DeliveryMethodPropertyComponent(CheckoutPageViewModel checkout)
        {
            Title = Resources.StartupResources.DeliveryMethodTitle;
            AllowRemove = true;
            // Both view models are created up front and wired to the same handler, so a selection
            // raised by either one lands in SetSelectedDeliveryMethod.
            Delivery = new DeliveryPageViewModel();
            Delivery.OnDeliverySelected += SetSelectedDeliveryMethod;
            Pickup = new PickupPageViewModel();
            Pickup.OnSelectedPickup += SetSelectedDeliveryMethod;
            RemoveValueCommand = new Command(() => { OnValueRemoved.Invoke(null, this); });
            LookupCommand = new Command(GoToDeliveryMethods);
            Checkout = checkout;
        }
       
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Replacing this view model raises change notices for every derived flag, because
        /// ValueSelected, IsDelivery, IsPickUp and DeliveryMethod are computed from it rather than
        /// stored.
        /// </summary>
        public DeliveryPageViewModel Delivery { 
            get => delivery;
            set
            {
                delivery = value;
                OnPropertyChanged(nameof(Delivery));
                OnPropertyChanged(nameof(ValueSelected));
                OnPropertyChanged(nameof(IsDelivery));
                OnPropertyChanged(nameof(IsPickUp));
                OnPropertyChanged(nameof(DeliveryMethod));
            }
        }
        public PickupPageViewModel Pickup { 
            get => pickup;
            set
            {
                pickup = value;
                OnPropertyChanged(nameof(Pickup));
                OnPropertyChanged(nameof(ValueSelected));
                OnPropertyChanged(nameof(IsDelivery));
                OnPropertyChanged(nameof(IsPickUp));
                OnPropertyChanged(nameof(DeliveryMethod));
            }
        }

        public event EventHandler OnDeliveryMethodSelected;

        public bool ValueSelected {
            get {
                return IsDelivery || IsPickUp;
            } 
        }

        /// <summary>
        /// Any state that is not a completed delivery reports PickUp, including when nothing is
        /// selected at all.
        /// </summary>
        public int DeliveryMethod
        {
            get {
                var deliveryMethodType = IsDelivery ? DeliveryMethodType.Delivery : DeliveryMethodType.PickUp;
                return (int)deliveryMethodType;
            } 
        }

        /// <summary>
        /// Both flags also read App.Checkout.DeliveryMethodType, shared state this class does not
        /// watch, so changing that type alone sends no change notice here. Example: type Delivery
        /// with a SelectedAddress gives IsDelivery true and IsPickUp false, so DeliveryMethod is
        /// the Delivery value.
        /// </summary>
        public bool IsDelivery { get => App.Checkout.DeliveryMethodType == DeliveryMethodType.Delivery && Delivery != null && Delivery.SelectedAddress != null; }
        public bool IsPickUp { get => App.Checkout.DeliveryMethodType == DeliveryMethodType.PickUp && Pickup != null && Pickup.SelectedBranch != null; }
        #endregion Properties

        #region Events
        public event EventHandler<DeliveryMethodPropertyComponent> OnValueRemoved; 
        #endregion Events

        /// <summary>
        /// The parameter's text must parse as an int, and only the Delivery and PickUp values act.
        /// A new view model and page are built on every call, but the page is pushed only when none
        /// of its type is already on the navigation stack, so repeated taps don't stack copies.
        /// </summary>
        public async void GoToDeliveryMethods(object parameter)
        {
            if (null == parameter) {
                return ;
            }

            var selectedDeliveryMethod = int.Parse(parameter.ToString());
            if (selectedDeliveryMethod == (int)DeliveryMethodType.Delivery)
            {
                var viewModel = new DeliveryPageViewModel();
                viewModel.OnDeliverySelected += SetSelectedDeliveryMethod;
                var deliveryPage = new Views.DeliveryPage() { BindingContext = viewModel };
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.DeliveryPage)))
                {
                    await App.Navigation.PushAsync(deliveryPage, true);
                }
            }

            if (selectedDeliveryMethod == (int)DeliveryMethodType.PickUp)
            {
                var viewModel = new PickupPageViewModel();
                viewModel.OnSelectedPickup+= SetSelectedDeliveryMethod;
                var pickupPage = new Views.PickUpPage() { BindingContext = viewModel };
                if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.PickUpPage)))
                {
                    await App.Navigation.PushAsync(pickupPage, true);
                }
            }
           
        }

        /// <summary>
        /// Only exact DeliveryPageViewModel or PickupPageViewModel instances are stored, yet
        /// HasValue is set for any non-null argument. The pop happens only when a
        /// DeliveryMethodPage is on the stack, and validation runs before OnDeliveryMethodSelected
        /// so listeners see the updated checkout.
        /// </summary>
        public async void SetSelectedDeliveryMethod(object sender, object e)
        {
            if (null == e) {
                return;
            }

            if (e.GetType() == typeof(DeliveryPageViewModel))
            {
                Delivery = (DeliveryPageViewModel)e;
            }

            if (e.GetType() == typeof(PickupPageViewModel))
            {
                Pickup = (PickupPageViewModel)e;
            }

            HasValue = true;

            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(Views.DeliveryMethodPage)))
            {
                await App.Navigation.PopAsync();
            }

            Checkout.ValidateDeliveryMethod();
            OnDeliveryMethodSelected.Invoke(null, EventArgs.Empty);
        }
    }
}
