// Payment method list of the checkout; the chosen method goes back to the checkout's payment row.
using System;
using System.Collections.ObjectModel;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands.CreditCard;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Loads the payment methods when built and again after a pull, an added card or a confirmed
    /// card; the page reports a choice through OnSelectPaymentMethod, which passes this view model
    /// on.
    /// </summary>
    public class PaymentMethodsViewModel : BaseViewModel
    {
        #region properties
        /// <summary>
        /// The bound selection; it is not checked here, and the page is the one that makes sure the
        /// method is enabled before it reports the choice.
        /// </summary>
        private PaymentMethodViewModel selectedItem;
        private bool isRefreshing;
        /// <summary>
        /// Set only while a load is running; it blocks overlapping loads and raises no change
        /// notice.
        /// </summary>
        private bool isLoading;
        #endregion

        #region encapsulation
        public ObservableCollection<PaymentMethodViewModel> PaymentMethods { get; } = new ObservableCollection<PaymentMethodViewModel>();
        public PaymentMethodViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        #endregion

        #region commands
        public Command RefreshCommand { get; }
        public Command AddItemCommand { get; }
        /// <summary>
        /// Kept for the lifetime of this view model so that the handler subscribed in the
        /// constructor applies to every card added from this list.
        /// </summary>
        private GoToConfirmCardPageCommand GoToConfirmPageCommand { get; }
        #endregion

        #region events
        public event EventHandler<PaymentMethodsViewModel> OnPaymentMethodSelected;
        #endregion

        public PaymentMethodsViewModel(CheckoutPageViewModel checkout)
        {
            Title = StartupResources.PaymentMethodPageTitle;
            RefreshCommand = new Command(LoadPaymentMethods);
            AddItemCommand = new Command(GoToCreditCardPage);
            GoToConfirmPageCommand = new GoToConfirmCardPageCommand();
            // Once a card's confirmation completes, the list is read from the server again.
            GoToConfirmPageCommand.OnCreditCardConfirmed += (o, e) => LoadPaymentMethods();
            LoadPaymentMethods();
        }

        /// <summary>
        /// Called by the page once the selected method is known to be enabled.
        /// </summary>
        public void OnSelectPaymentMethod()
        {
            // Raised with a null sender and this view model as the argument, so the receiver gets
            // SelectedItem through it.
            OnPaymentMethodSelected.Invoke(null, this);
        }

        /// <summary>
        /// async void, so callers continue before the list is filled; they find out that loading
        /// has finished only when IsRefreshing turns false.
        /// </summary>
        public async void LoadPaymentMethods()
        {
            // A load already in flight wins; a second refresh returns at once.
            if (isLoading)
                return;

            isLoading = true;
            try
            {
                // Cleared before the await, so the list stays empty while the request runs, and it
                // also stays empty if the request fails.
                PaymentMethods.Clear();
                var paymentMethods = await CreditCardFactory.GetPaymentMethods();
                foreach (var paymentMethod in paymentMethods)
                    PaymentMethods.Add(new PaymentMethodViewModel
                    {
                        Id = paymentMethod.Id,
                        Type = paymentMethod.Type,
                        Description = paymentMethod.Description,
                        Description2 = paymentMethod.Description2,
                        TextIcon = paymentMethod.TextIcon,
                        Enabled = paymentMethod.Enabled,
                        IsCreditCardPending = paymentMethod.IsCreditCardPending
                    });
            }
            catch (Exception ex)
            {
                // The exception is handled here and not rethrown, so the flag resets below run
                // after both success and failure.
                await App.HandleConnectionException(ex);
            }
            // Resetting isLoading lets the next refresh through. A call turned away by the guard
            // leaves IsRefreshing as it was, and this load clears it when it ends.
            isLoading = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// A new card reloads the list and then opens its confirmation, as on the card list.
        /// </summary>
        private async void GoToCreditCardPage()
        {
            var creditCardViewModel = new CreditCardViewModel();
            // The sender of OnCreditCardAdded is cast to string for the confirm command, and
            // becomes null if it is not a string. The list reload starts first and is not awaited.
            creditCardViewModel.SaveCommand.OnCreditCardAdded += (o, e) =>
            {
                LoadPaymentMethods();
                GoToConfirmPageCommand.Execute(o as string);
            };
            // The card form is bound to the CreditCardViewModel whose SaveCommand was subscribed
            // to above.
            await App.Navigation.PushAsync(new AddCreditCardPage { BindingContext = creditCardViewModel });
        }
    }
}
