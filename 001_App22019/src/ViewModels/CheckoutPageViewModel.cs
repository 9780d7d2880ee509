/*
 * Runs the checkout screen for a cart, built from five components: cart items, delivery method,
 * payment method, insurance and amount details. Their selection events call SetCheckoutValues,
 * which copies the current choices into the shared App.Checkout state and rebuilds the cart and
 * amount components. Their removal events call RemoveValue, which swaps in a fresh component and
 * clears the copied state. IsValid runs in a fixed order: required fields, then delivery and
 * payment rules, then a prompt for the cash amount or CVV. It then builds an Order from
 * App.Checkout and AppCart and passes it to ShoppingFactory.ValidateOrder. SubmitOrder.IsSaving
 * serves as a busy flag across these steps.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Components.Checkout;
using App2_2019.ViewModels.Components.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
	public class CheckoutPageViewModel : BaseViewModel
	{
		CartItemsComponent cartItems;
		public CartItemsComponent CartItems
		{
			get
			{
				return cartItems;
			}
			set
			{
				cartItems = value;
				OnPropertyChanged(nameof(CartItems));
			}
		}

		/// <summary>
		/// This field is public, and assigning it directly skips the change notification that the
		/// property raises.
		/// </summary>
		public DeliveryMethodPropertyComponent deliveryMethod;
		public DeliveryMethodPropertyComponent DeliveryMethod
		{
			get
			{
				return deliveryMethod;
			}
			set
			{
				deliveryMethod = value;
				OnPropertyChanged(nameof(DeliveryMethod));
			}
		}

		PaymentMethodPropertyComponent paymentMethod;
		public PaymentMethodPropertyComponent PaymentMethod
		{
			get
			{
				return paymentMethod;
			}
			set
			{
				paymentMethod = value;
				OnPropertyChanged(nameof(PaymentMethod));
			}
		}

		InsurancePropertyComponent insurance;
		public InsurancePropertyComponent Insurance
		{
			get
			{
				return insurance;
			}
			set
			{
				insurance = value;
				OnPropertyChanged(nameof(Insurance));
			}
		}

		OrderAmountDetailsComponent amountDetails;
		public OrderAmountDetailsComponent AmountDetails
		{
			get
			{
				return amountDetails;
			}
			set
			{
				amountDetails = value;
				OnPropertyChanged(nameof(AmountDetails));
			}
		}

		public SubmitOrderCommand SubmitOrder { get; set; }

		public ShowNewFeaturesCommand ShowNewFeaturesCommand { get; set; }

		/// <summary>
		/// Each component is created before its handlers are attached. RemoveValue repeats the same
		/// wiring for replacement components, so a new event added here must be added there too.
		/// ShowNewFeaturesCommand runs once, with a null parameter, as soon as the view model is
		/// built.
		/// </summary>
		public CheckoutPageViewModel()
		{
			Title = Resources.StartupResources.CheckoutTitle;
			CartItems = new CartItemsComponent(this);

			DeliveryMethod = new DeliveryMethodPropertyComponent(this);
			DeliveryMethod.OnDeliveryMethodSelected += SetCheckoutValues;
			DeliveryMethod.OnValueRemoved += RemoveValue;

			PaymentMethod = new PaymentMethodPropertyComponent(this);
			PaymentMethod.OnPaymentMethodSelected += SetCheckoutValues;

			Insurance = new InsurancePropertyComponent(this, true);
			Insurance.OnInsuranceSelected += SetCheckoutValues;
			Insurance.OnValueRemoved += RemoveValue;

			AmountDetails = new OrderAmountDetailsComponent(this);
			SubmitOrder = new SubmitOrderCommand();
			ShowNewFeaturesCommand = new ShowNewFeaturesCommand();
			ShowNewFeaturesCommand.Execute(null);
		}

		/// <summary>
		/// Begins checkout validation against server or validation utility methods
		/// </summary>
		/// <returns></returns>
		public async Task<bool> IsValid()
		{
			// Errors is cleared first so that only messages added in this run decide the result
			// returned at the end.
			Errors.Clear();

			// Returning here keeps the later checks from reaching PaymentMethod.Value.SelectedItem
			// when nothing is selected.
			if (!ValidateRequiredFields())
			{
				return false;
			}

			// Both checks run before they are combined, so each sets its own component's IsValid
			// and message. Writing them inline with || would skip the second check.
			var deliveryValidations = ValidateDeliveryMethod();
			var paymentValitations = ValidatePaymentMethod();

			if (!deliveryValidations || !paymentValitations)
			{
				return false;
			}

			// A cancelled or failed prompt resets IsSaving so the submit command is usable again.
			if (!await RequestCheckoutValue())
			{
				SubmitOrder.IsSaving = false;
				return false;
			}

			var model = new Order
			{
				PaymentMethod = new OrderPaymentMethod()
			};

			// The switch reads App.Checkout.PaymentMethodType, which SetCheckoutValues copied from
			// the selected item. Other types leave the payment fields unset here apart from Type,
			// which is assigned below.
			switch (App.Checkout.PaymentMethodType)
			{
				case PaymentMethodType.Cash:
					if (!Errors.Any())
					{
						model.PaymentMethod.CashAmount = App.Checkout.CashAmount;
					}
					break;

				case PaymentMethodType.CreditCard:
					if (!Errors.Any())
					{
						model.PaymentMethod.CardId = PaymentMethod.Value.SelectedItem.Id.ToString();
						model.PaymentMethod.Cvv = App.Checkout.CreditCardCvv;
						// For a card payment, CashAmount carries the cart total rather than an
						// amount the user entered.
						model.PaymentMethod.CashAmount = AppCart.GetCartTotal();
					}
					break;

				default:
					break;
			}

			// With insurance, CashAmount is overwritten with the cart total plus the discount. For
			// example, a total of 90 and a discount of 10 give 100.
			if (!Errors.Any() && IsInsuranceSelected())
			{
				model.Insurance = new OrderInsurance
				{
					Insurance_Id = Insurance.Value.SelectedInsurance.InsurerId,
					Nombre = Insurance.Value.SelectedInsurance.InsurerName,
					Cobertura = int.Parse(Insurance.Value.CoveragePercent.ToString())
				};
				model.PaymentMethod.CashAmount = decimal.Parse((AppCart.GetCartTotal() + AppCart.GetCartDiscount()).ToString());
			}

			if (!Errors.Any())
			{
				/**Creacion de payload**/
				model.PaymentMethod.Type = (short)App.Checkout.PaymentMethodType;
				// Each cart line becomes an order item whose Subtotal is SalePrice times Quantity,
				// so 2 units at 15.50 give 31.00.
				model.Products = AppCart.CartItems.Select(x => new OrderItem
				{
					Id = x.ItemId,
					Name = x.Name,
					Price = x.SalePrice,
					Sku = x.Sku,
					Subtotal = x.SalePrice * x.Quantity,
					Tax = x.Tax,
					Units = x.Quantity
				});

				var response = await ShoppingFactory.ValidateOrder(2, model);

				// Only a response Code of 1 counts as a rejection; its message goes into Errors
				// and makes the method return false.
				if (response.Code == 1)
				{
					Errors.Add(response.Message);
				}
			}

			return !Errors.Any();
		}

		/// <summary>
		/// Both IsValid flags are set before the result is combined, so both components can show
		/// their missing-selection message at the same time.
		/// </summary>
		public bool ValidateRequiredFields()
		{
			DeliveryMethod.IsValid = IsDeliveryMethodSelected();
			PaymentMethod.IsValid = IsPaymentMethodSelected();

			if (!DeliveryMethod.IsValid)
			{
				DeliveryMethod.NoValidDescriptionMessage = "Debe seleccionar un método de entrega.";
			}

			if (!PaymentMethod.IsValid)
			{
				PaymentMethod.NoValidDescriptionMessage = "Debe seleccionar un método de pago.";
			}

			return DeliveryMethod.IsValid && PaymentMethod.IsValid;
		}

		/// <summary>
		/// Booelan method to valiadte if payment method is valid
		/// </summary>
		/// <returns></returns>
		public bool ValidatePaymentMethod()
		{
			// The rules are checked in this order: a card still pending confirmation, a card
			// combined with insurance, and cash combined with pickup. Any combination that passes
			// them all marks the payment component valid again.
			if (IsCreditCard())
			{
				if (PaymentMethod.Value.SelectedItem.IsCreditCardPending)
				{
					PaymentMethod.IsValid = false;
					PaymentMethod.NoValidDescriptionMessage = "Esta tarjeta esta pendiente de confirmación.";
					return false;
				}

				else if (IsInsuranceSelected())
				{
					PaymentMethod.IsValid = false;
					PaymentMethod.NoValidDescriptionMessage = "No se aceptan pagos con tarjeta si la orden es con Seguro Médico.";
					return false;
				}
			}
			else if (IsCash() && IsPickUp())
			{
				PaymentMethod.IsValid = false;
				PaymentMethod.NoValidDescriptionMessage = "No se aceptan pagos en efectivo si la orden es PickUp.";
				return false;
			}

			PaymentMethod.IsValid = true;
			return true;
		}

		public bool IsPaymentMethodSelected()
		{
			// Each link is null-checked, so this returns false on a missing component, a missing
			// value or no selected item.
			return PaymentMethod != null &&
				PaymentMethod.Value != null &&
				PaymentMethod.Value.SelectedItem != null;
		}

		public bool IsCreditCard()
		{
			// The selected item's Type is a byte, so the enum is cast to byte for the comparison.
			return IsPaymentMethodSelected() && PaymentMethod.Value.SelectedItem.Type == (byte)PaymentMethodType.CreditCard;
		}

		public bool IsCash()
		{
			return IsPaymentMethodSelected() && PaymentMethod.Value.SelectedItem.Type == (byte)PaymentMethodType.Cash;
		}

		public bool IsInsuranceSelected()
		{
			return Insurance != null && Insurance.Value != null && Insurance.Value.SelectedInsurance != null;
		}

		/// <summary>
		/// Boolean method to indetify if delivery method is selected
		/// </summary>
		/// <returns></returns>
		public bool IsDeliveryMethodSelected()
		{
			// Because && binds tighter than ||, this is true when either a delivery address or a
			// pickup branch is chosen.
			return DeliveryMethod != null && DeliveryMethod.Delivery != null && DeliveryMethod.Delivery.SelectedAddress != null ||
				DeliveryMethod != null && DeliveryMethod.Pickup != null && DeliveryMethod.Pickup.SelectedBranch != null;
		}

		public bool IsPickUp()
		{
			// This reads the shared App.Checkout.DeliveryMethodType, not the component, so it
			// relies on that state matching the current selection.
			return IsDeliveryMethodSelected() && App.Checkout.DeliveryMethodType == DeliveryMethodType.PickUp;
		}

		public bool IsDelivery()
		{
			return IsDeliveryMethodSelected() && App.Checkout.DeliveryMethodType == DeliveryMethodType.Delivery;
		}

		/// <summary>
		/// This flags the payment component for pickup with cash, but marks delivery valid and
		/// returns true in every case. The pickup-with-cash rejection in IsValid therefore comes
		/// from ValidatePaymentMethod.
		/// </summary>
		public bool ValidateDeliveryMethod()
		{
			/** Pickup and Cash payment method not allowed **/
			if (IsPickUp() && IsCash())
			{
				PaymentMethod.IsValid = false;
				PaymentMethod.NoValidDescriptionMessage = "No se aceptan pagos en efectivo si la orden es PickUp.";
			}

			DeliveryMethod.IsValid = true;
			return true;
		}

		#region Events
		/// <summary>
		/// Delivery method is valid
		/// Sets checkout info values in resources
		/// </summary>
		///
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void SetCheckoutValues(object sender, object e)
		{
			// While IsSaving is true, calls return at once. The flag is set for the whole copy and
			// cleared at the end, so calls made while it runs are ignored.
			if (SubmitOrder.IsSaving)
			{
				return;
			}

			SubmitOrder.IsSaving = true;

			if (IsDeliveryMethodSelected())
			{
				if (App.Checkout.DeliveryMethodType == DeliveryMethodType.Delivery)
				{
					App.Checkout.ShippingAddressId = DeliveryMethod.Delivery.SelectedAddress.ShippingAddressId;
					App.Checkout.AddressName = DeliveryMethod.Delivery.SelectedAddress.AddressName;
				}

				if (App.Checkout.DeliveryMethodType == DeliveryMethodType.PickUp)
				{
					App.Checkout.PickupTime = DeliveryMethod.Pickup.PickupTimeText;
					App.Checkout.BranchId = DeliveryMethod.Pickup.SelectedBranch.BranchId;
					App.Checkout.PickupPhone = DeliveryMethod.Pickup.SelectedPickupPhone;
					App.Checkout.PickupContact = DeliveryMethod.Pickup.PickupContact;
				}
			}
			else
			{
				// With no delivery selection, both the address fields and the pickup fields are
				// reset.
				App.Checkout.ShippingAddressId = 0;
				App.Checkout.AddressName = string.Empty;
				App.Checkout.PickupTime = string.Empty;
				App.Checkout.BranchId = 0;
				App.Checkout.PickupPhone = string.Empty;
				App.Checkout.PickupContact = new AdditonalPickupContact();
			}

			if (IsPaymentMethodSelected())
			{
				// The byte Type is cast straight to the enum, so a value with no matching case
				// falls to default and changes nothing else.
				App.Checkout.PaymentMethodType = (PaymentMethodType)PaymentMethod.Value.SelectedItem.Type;


				switch (App.Checkout.PaymentMethodType)
				{
					case PaymentMethodType.Cash:
						// Cash keeps any CashAmount already stored, so an amount entered earlier
						// survives a reselection.
						App.Checkout.CreditCardId = "";
						App.Checkout.CreditCardCvv = "";
						break;

					case PaymentMethodType.CreditCard:
						App.Checkout.CreditCardId = PaymentMethod.Value.SelectedItem.Id;
						App.Checkout.CashAmount = 0m;
						break;

					case PaymentMethodType.Verifone:
						App.Checkout.PaymentMethodType = PaymentMethodType.Verifone;
						App.Checkout.CashAmount = 0m;
						App.Checkout.CreditCardId = string.Empty;
						App.Checkout.CreditCardCvv = "";
						break;
					case PaymentMethodType.Credit:
						App.Checkout.PaymentMethodType = PaymentMethodType.Credit;
						App.Checkout.CashAmount = 0m;
						App.Checkout.CreditCardId = string.Empty;
						App.Checkout.CreditCardCvv = "";
						break;
					case PaymentMethodType.SaludCorporativa:
						App.Checkout.PaymentMethodType = PaymentMethodType.SaludCorporativa;
						App.Checkout.CashAmount = 0m;
						App.Checkout.CreditCardId = string.Empty;
						App.Checkout.CreditCardCvv = "";
						break;

					default:
						break;
				}

				// Insurance is copied only inside the payment-selected branch, so insurance chosen
				// without a payment method ends up cleared by the else branch below.
				if (IsInsuranceSelected())
				{
					App.Checkout.InsuranceId = Insurance.Value.SelectedInsurance.InsurerId;
					App.Checkout.InsuranceName = Insurance.Value.SelectedInsurance.InsurerName;
					App.Checkout.Cobertura = Insurance.Value.CoveragePercent;
					App.Checkout.PrescriptionPhoto = Insurance.Value.PrescriptionImagePicker.PrescriptionPhoto;
					App.Checkout.PrescriptionFile = Insurance.Value.PrescriptionImagePicker.FileName;
				}
				else
				{
					App.Checkout.InsuranceId = 0;
					App.Checkout.InsuranceName = "";
					App.Checkout.Cobertura = 0;
					App.Checkout.PrescriptionPhoto = null;
					App.Checkout.PrescriptionFile = "";
				}
			}
			else
			{
				App.Checkout.PaymentMethodType = (PaymentMethodType)0;
				App.Checkout.CashAmount = 0m;
				App.Checkout.CreditCardId = string.Empty;
				App.Checkout.CreditCardCvv = "";
				App.Checkout.InsuranceId = 0;
				App.Checkout.InsuranceName = "";
				App.Checkout.Cobertura = 0;
				App.Checkout.PrescriptionPhoto = null;
				App.Checkout.PrescriptionFile = "";
			}

			// AllowSale and Disclaimer are saved before AmountDetails is replaced, so the new
			// component keeps them. Both components are rebuilt against the updated App.Checkout
			// values.
			var allowSale = AmountDetails.AllowSale;
			var disclaimer = AmountDetails.Disclaimer;

			CartItems = new CartItemsComponent(this);
			AmountDetails = new OrderAmountDetailsComponent(this) { AllowSale = allowSale, Disclaimer = disclaimer };

			SubmitOrder.IsSaving = false;
		}

		/// <summary>
		/// Method to request Cash amount for payment method
		/// </summary>
		/// <returns></returns>
		public async Task<bool> RequestCheckoutValue()
		{
			// The result is false when no payment method is selected. Payment types without a case
			// here need no prompt and return true.
			if (IsPaymentMethodSelected())
			{
				switch ((PaymentMethodType)PaymentMethod.Value.SelectedItem.Type)
				{
					case PaymentMethodType.Cash:
						string cashAsText = string.Empty;
						decimal cashAsDecimal = 0m;
						// The loop repeats until the text parses to at least the order total.
						// TryParse leaves 0 on bad input, so with a total of 250.00, entering abc
						// or 200 asks again, while 300 is accepted and stored.
						decimal orderTotal = AmountDetails.Total;
						/** Request cash for appropiate payment method **/
						do
						{
							cashAsText = await App.Instance.MainPage.DisplayPromptAsync(
								"Especifique su monto en efectivo:", "", "OK", "Cancel", $"Total {AmountDetails.Total:N2}", -1, Xamarin.Forms.Keyboard.Numeric);

							// The Cancel button returns null. That, or typing cancelar in any
							// case, ends the checkout attempt.
							if (cashAsText == null || cashAsText.Equals("cancelar", StringComparison.OrdinalIgnoreCase))
							{
								return false;
							}

							decimal.TryParse(cashAsText, out cashAsDecimal);

						} while ((cashAsText == string.Empty) || (orderTotal > cashAsDecimal));

						App.Checkout.CashAmount = cashAsDecimal;

						break;

					case PaymentMethodType.CreditCard:

						string cvvAsText = string.Empty;

						do
						{
							// Only the length is checked, so 12 asks again and any three
							// characters are accepted.
							cvvAsText = await App.Instance.MainPage.DisplayPromptAsync(
								"Inserte CVV:", "", "OK", "Cancel", "Inserte CVV. Ej: 123", 3, Xamarin.Forms.Keyboard.Numeric);
							/** User canceled value **/
							if (cvvAsText == null || cvvAsText.Equals("cancelar", StringComparison.OrdinalIgnoreCase))
							{
								return false;
							}
						} while (cvvAsText == string.Empty || cvvAsText.Length != 3);

						// After the loop the text is three characters long, so this rejects only
						// three whitespace characters.
						if (string.IsNullOrWhiteSpace(cvvAsText))
						{
							return false;
						}

						App.Checkout.CreditCardCvv = cvvAsText;

						break;
					default:
						break;
				}


				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes the selected payment method when component is removed from user interface
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RemoveValue(object sender, object e)
		{
			// The event argument is the removed component. Types are compared exactly, so only
			// these two classes are handled.
			if (e == null)
			{
				return;
			}

			if (e.GetType() == typeof(InsurancePropertyComponent))
			{
				// A fresh component replaces the removed one and gets the same wiring as in the
				// constructor. SetCheckoutValues then clears the copied state, and the payment
				// rules run again because they depend on insurance and pickup.
				Insurance = new InsurancePropertyComponent(this, true);
				Insurance.OnInsuranceSelected += SetCheckoutValues;
				Insurance.OnValueRemoved += RemoveValue;
				SetCheckoutValues(null, EventArgs.Empty);
				ValidatePaymentMethod();
			}

			if (e.GetType() == typeof(DeliveryMethodPropertyComponent))
			{
				DeliveryMethod = new DeliveryMethodPropertyComponent(this);
				DeliveryMethod.OnDeliveryMethodSelected += SetCheckoutValues;
				DeliveryMethod.OnValueRemoved += RemoveValue;
				SetCheckoutValues(null, EventArgs.Empty);
				ValidatePaymentMethod();
			}
		}

		#endregion
	}
}
