/*
 * Shows a read-only checkout summary built from the shared App.Checkout state and a copy of the
 * AppCart items taken when the view model is built. Subtotal, tax, discount and total are summed
 * over that copy and are not refreshed unless GetCartItems runs again. GetCheckoutStatus loads
 * AllowSale and Disclaimer from ShoppingFactory and uses SubmitOrder.IsSaving as its busy flag.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using System.Collections.ObjectModel;
using System.Linq;

namespace App2_2019.ViewModels
{
	public class CheckoutSummaryViewModel : BaseViewModel
	{
		public ObservableCollection<CartItemViewModel> CartItems { get; } = new ObservableCollection<CartItemViewModel>();

		public SubmitOrderCommand SubmitOrder { get; set; }

		public CheckoutSummaryViewModel()
		{
			Title = Resources.StartupResources.CheckoutSummaryPageTitle;
			SubmitOrder = new SubmitOrderCommand();
			GetCartItems();
		}

		public string PaymentMethod
		{
			get
			{
				string method = string.Empty;

				// Payment types not listed here return an empty string.
				switch (App.Checkout.PaymentMethodType)
				{
					case PaymentMethodType.Cash:
						method = "Efectivo";
						break;

					case PaymentMethodType.CreditCard:
						method = "Tarjeta";
						break;

					case PaymentMethodType.Insurance:
						method = "Seguro Medico";
						break;

					default:
						break;
				}

				return method;
			}
		}
		public bool IsCashPayment
		{
			get
			{
				var paymentType = App.Checkout.PaymentMethodType;

				// Insurance counts as a cash payment only when the order is delivered.
				if (paymentType == PaymentMethodType.Cash || (paymentType == PaymentMethodType.Insurance && App.Checkout.DeliveryMethodType == DeliveryMethodType.Delivery))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Only will be present as if payment method selected is Cash
		/// </summary>
		public decimal PaymentCashAmmount
		{
			get
			{
				return App.Checkout.CashAmount;
			}
		}
		public bool IsInsurancePayment
		{
			get
			{
				return App.Checkout.PaymentMethodType == PaymentMethodType.Insurance;
			}
		}
		public decimal CoverageDiference
		{
			get
			{
				return GetPaymentDiference();
			}
		}

		/// <summary>
		/// Cobertura is read as a percentage of Total. For example, a Total of 200 with Cobertura
		/// 80 gives a discount of 160 and 40 to pay. If parsing fails, TryParse leaves percent at 0
		/// and 0 is returned.
		/// </summary>
		public decimal GetPaymentDiference()
		{
			var percent = 0m;

			if (decimal.TryParse(App.Checkout.Cobertura.ToString(), out percent))
			{
				var discount = Total * (percent / 100);
				var amountToPay = Total - discount;

				return amountToPay;
			}

			return percent;
		}

		public decimal Subtotal
		{
			get
			{
				return CartItems.Sum(x => x.Subtotal);
			}
		}
		public decimal TaxAmount
		{
			get
			{
				return CartItems.Sum(x => x.TaxAmount);
			}
		}
		public decimal Discount
		{
			get
			{
				return CartItems.Sum(x => x.Discount);
			}
		}
		public decimal Total
		{
			get
			{
				return CartItems.Sum(x => x.Total);
			}
		}
		public bool HasDiscount
		{
			get
			{
				// Discounts below one cent are treated as none.
				return Discount >= 0.01m;
			}
		}

		bool allowSale;
		public bool AllowSale
		{
			get
			{
				return allowSale;
			}
			set
			{
				allowSale = value;
				OnPropertyChanged(nameof(AllowSale));
			}
		}

		string disclaimer;
		public string Disclaimer
		{
			get
			{
				return disclaimer;
			}
			set
			{
				disclaimer = value;
				OnPropertyChanged(nameof(Disclaimer));
				// HasDisclaimer depends on Disclaimer, so it is notified along with it.
				OnPropertyChanged(nameof(HasDisclaimer));
			}
		}

		public bool HasDisclaimer
		{
			get
			{
				return !string.IsNullOrEmpty(Disclaimer);
			}
		}

		public void GetCartItems()
		{
			// The collection is cleared before refilling, so repeated calls do not duplicate
			// items. With insurance, each item's SalePrice is replaced by its MsrpPrice.
			CartItems.Clear();

			foreach (var item in AppCart.CartItems)
			{
				var cartItemViewModel = new CartItemViewModel(item);

				if (App.Checkout.PaymentMethodType == PaymentMethodType.Insurance)
				{
					cartItemViewModel.SalePrice = cartItemViewModel.MsrpPrice;
				}

				CartItems.Add(cartItemViewModel);
			}
		}

		/// <summary>
		/// Because this is async void, callers cannot await it. Failures go to
		/// App.HandleConnectionException, and IsSaving is reset in every outcome.
		/// </summary>
		public async void GetCheckoutStatus()
		{
			try
			{
				SubmitOrder.IsSaving = true;

				var status = await ShoppingFactory.GetCheckoutStatus();

				if (status != null)
				{
					AllowSale = status.AllowSale;
					Disclaimer = status.Disclaimer;
				}
			}
			catch (System.Exception ex)
			{
				await App.HandleConnectionException(ex);
			}
			finally
			{
				SubmitOrder.IsSaving = false;
			}
		}
	}
}
