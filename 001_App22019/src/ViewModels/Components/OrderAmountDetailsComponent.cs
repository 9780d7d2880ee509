/*
 * Computes the checkout order summary from a snapshot of the cart. GetCartItems copies
 * AppCart.CartItems into CartItemViewModel objects, using MsrpPrice as the sale price when
 * insurance is selected, and the sum properties read from that copy. With insurance, Total becomes
 * the amount left after coverage, and reading it also updates Coverage as a side effect.
 * PaymentChangeAmmount subtracts the amount due from the cash amount. GetCheckoutStatus fetches
 * AllowSale and Disclaimer through ShoppingFactory.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class OrderAmountDetailsComponent : BaseViewModel
    {
        public ObservableCollection<CartItemViewModel> CartItems { get; } = new ObservableCollection<CartItemViewModel>();

        /// <summary>
        /// Public field behind Checkout; assigning it directly skips the change event.
        /// </summary>
        public CheckoutPageViewModel checkout;
        decimal coverage;
        bool allowSale;
        string disclaimer;

        public OrderAmountDetailsComponent(CheckoutPageViewModel checkout)
        {
            Checkout = checkout;
            // Checkout must be set first, because GetCartItems asks it whether insurance is
            // selected.
            GetCartItems();
        }

        public CheckoutPageViewModel Checkout
        {
            get => checkout;
            set
            {
                checkout = value;
                OnPropertyChanged(nameof(Checkout));
            }
        }

        /// <summary>
        /// True only when cash, insurance and delivery are all selected together.
        /// </summary>
        public bool IsCashPayment => (Checkout.IsCash() && Checkout.IsInsuranceSelected() && Checkout.IsDelivery());
        /// <summary>
        /// Read from App.Checkout, not from the Checkout passed to the constructor.
        /// </summary>
        public decimal PaymentCashAmmount => App.Checkout.CashAmount;

        public bool IsInsurancePayment => Checkout.IsInsuranceSelected();
        public decimal CoverageDiference => GetPaymentDiference();

        public decimal Coverage
        {
            get => coverage;
            set
            {
                coverage = value;
                OnPropertyChanged(nameof(Coverage));
            }
        }

        public decimal PaymentChangeAmmount
        {
            get
            {
                var change = new decimal();

                // With insurance, the cash is set against the uncovered part only, e.g. cash 50
                // against a difference of 20 gives 30; with neither insurance nor cash, the change
                // stays 0.
                if (Checkout.IsInsuranceSelected())
                {
                    change = PaymentCashAmmount - CoverageDiference;
                }
                else if (Checkout.IsCash())
                {
                    change = PaymentCashAmmount - Total;
                }

                return change;
            }
        }

        /// <summary>
        /// Gets the payment amount difference between the total amount purchased and the coverage allowed by the insurance.
        /// </summary>
        /// <returns>The payment diference.</returns>
        public decimal GetPaymentDiference()
        {
            // With insurance the discounts are added back, so coverage applies to the undiscounted
            // amount: totals of 90 plus discounts of 10 give 100.
            decimal purchaseTotal = Checkout.IsInsuranceSelected() ? CartItems.Sum(x => x.Total) + CartItems.Sum(x => x.Discount) : CartItems.Sum(x => x.Total);

            // A percent of 80 becomes 0.8, giving coverage of 80 on 100 and a difference of 20;
            // without insurance the percent is 0, so the full total is returned.
            decimal coveragePercent = Convert.ToDecimal(Checkout.IsInsuranceSelected() ? Checkout.Insurance.Value.CoveragePercent : 0) / 100;

            decimal insuranceCoverage = purchaseTotal * coveragePercent;

            // Each read of CoverageDiference, or of Total with insurance, refreshes Coverage and
            // raises its event.
            this.Coverage = insuranceCoverage;

            return purchaseTotal - insuranceCoverage;
        }

        public decimal Subtotal => CartItems.Sum(x => x.Subtotal);
        public decimal TaxAmount => CartItems.Sum(x => x.TaxAmount);
        public decimal Discount => CartItems.Sum(x => x.Discount);
        public decimal Total => GetTotalAmount();
        /// <summary>
        /// A discount below one cent counts as none, e.g. 0.004 gives false.
        /// </summary>
        public bool HasDiscount => Discount >= (decimal)0.01;

        public bool AllowSale
        {
            get => allowSale;
            set
            {
                allowSale = value;
                OnPropertyChanged(nameof(AllowSale));
            }
        }

        public string Disclaimer
        {
            get => disclaimer;
            set
            {
                disclaimer = value;
                OnPropertyChanged(nameof(Disclaimer));
                OnPropertyChanged(nameof(HasDisclaimer));
            }
        }

        public bool HasDisclaimer => !string.IsNullOrEmpty(Disclaimer);

        public void GetCartItems()
        {
            // Rebuilds the list from scratch, so calling it again replaces the old items with view
            // models of the current cart.
            CartItems.Clear();
            foreach (var item in AppCart.CartItems)
            {
                var cartItem = new CartItemViewModel(item);
                if (Checkout.IsInsuranceSelected())
                {
                    cartItem.SalePrice = cartItem.MsrpPrice;
                }
                CartItems.Add(cartItem);
            }
        }

        /// <summary>
        /// async void; the shared IsSaving flag keeps it from overlapping an order submission, and
        /// once this call has set it, it is always reset in finally.
        /// </summary>
        public async void GetCheckoutStatus()
        {
            if (Checkout.SubmitOrder.IsSaving)
            {
                return;
            }

            try
            {
                Checkout.SubmitOrder.IsSaving = true;

                var status = await ShoppingFactory.GetCheckoutStatus();

                // A null status leaves AllowSale and Disclaimer as they were.
                if (status != null)
                {
                    AllowSale = status.AllowSale;
                    Disclaimer = status.Disclaimer;
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
            finally
            {
                Checkout.SubmitOrder.IsSaving = false;
            }
        }

        public decimal GetTotalAmount()
        {
            decimal totalAmount = new decimal();

            // With insurance, the total is the uncovered difference from GetPaymentDiference, not
            // the cart sum.
            if (Checkout.IsInsuranceSelected())
            {
                totalAmount = CoverageDiference;
            }
            else
            {
                totalAmount = (Checkout.IsInsuranceSelected() ?
                               CartItems.Sum(x => x.Total) + CartItems.Sum(x => x.Discount) :
                               CartItems.Sum(x => x.Total));
            }
            return totalAmount;
        }

    }
}
