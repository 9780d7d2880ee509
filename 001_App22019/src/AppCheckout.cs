/*
 * Collects the checkout choices for delivery, payment and insurance, and turns them, together with
 * the items in AppCart, into an Order. ConvertoToOrder copies the delivery fields and maps each
 * cart item to an order line. It then picks the payment fields that match PaymentMethodType and
 * attaches insurance data only when HasInsurance holds. Nothing is checked beyond HasInsurance, so
 * the order reflects whatever values were set before the call.
 */
using System;
using System.IO;
using System.Linq;
using App2_2019.Models;

namespace App2_2019
{
    public class AppCheckout
    {
        #region Delivery Method

        public DeliveryMethodType DeliveryMethodType { get; set; }

        public int ShippingAddressId { get; set; }

        public string AddressName { get; set; }

        public string PickupTime { get; set; }

        public AdditonalPickupContact PickupContact { get; set; }

        public string PickupPhone { get; set; }

        public int BranchId { get; set; }

        #endregion

        #region Payment Method

        public PaymentMethodType PaymentMethodType { get; set; }

        public decimal CashAmount { get; set; }

        /// <summary>
        /// ChangeAmount, CardNumber and Membership are held here, but ConvertoToOrder does not copy
        /// them into the order.
        /// </summary>
        public decimal ChangeAmount { get; set; }

        public string CardNumber { get; set; }

        public string Membership { get; set; }

        public string CreditCardId { get; set; }

        public string CreditCardCvv { get; set; }

        #endregion

        #region Insurance Method

        public bool HasInsurance()
        {
            // Insurance counts only when all five values are present: a positive id, a positive
            // coverage, a name, a file name and a photo stream. If any one is missing, all
            // insurance data is dropped from the order and lines are priced at SalePrice.
            return InsuranceId > 0 &&
                   !string.IsNullOrEmpty(InsuranceName) &&
                   Cobertura > 0 &&
                   !string.IsNullOrEmpty(PrescriptionFile) &&
                   PrescriptionPhoto != null;
        }

        public int InsuranceId { get; set; }

        public string InsuranceName { get; set; }

        public int Cobertura { get; set; }

        public Stream PrescriptionPhoto { get; set; }

        public string PrescriptionFile { get; set; }

        #endregion


        public Order ConvertoToOrder()
        {
            // Null pickup time and phone become empty strings, and IsDelivery is true only for
            // DeliveryMethodType.Delivery. Products is a deferred Select, so cart items and
            // HasInsurance are read when the products are enumerated, not here. Insured subtotals
            // use MsrpPrice: with MsrpPrice 1600, SalePrice 1200 and quantity 2, the subtotal is
            // 3200 when insured and 2400 otherwise.
            var order = new Order
            {
                DeliveryMethod = new OrderDeliveryMethod
                {
                    AddressId = ShippingAddressId,
                    BranchId = BranchId,
                    IsDelivery = DeliveryMethodType == DeliveryMethodType.Delivery,
                    PickupTime = PickupTime ?? "",
                    PickupPhone = PickupPhone ?? "",
                    PickupContact = PickupContact
                },
                Products = AppCart.CartItems.Select(x => new OrderItem
                {
                    Id = x.ItemId,
                    Name = x.Name,
                    Price = x.SalePrice,
                    MsrpPrice = x.MsrpPrice,
                    Sku = x.Sku,
                    Subtotal = (HasInsurance() ? x.MsrpPrice : x.SalePrice) * x.Quantity,
                    Tax = x.Tax,
                    Units = x.Quantity,
                    OriginatingOrders = x.OriginatingOrders,
                }),
                ShoppingCartId = AppCart.ShoppingCartId,

            };

            // Only cash and credit card carry extra fields: the cash amount, or the card id (null
            // sent as empty) and the CVV. The other listed types send just their numeric type. A
            // type with no case leaves PaymentMethod as the new Order set it.
            switch (PaymentMethodType)
            {
                case PaymentMethodType.Cash:
                    order.PaymentMethod = new OrderPaymentMethod
                    {
                        Type = (short)PaymentMethodType,
                        CashAmount = CashAmount
                    };
                    break;
                case PaymentMethodType.CreditCard:
                    order.PaymentMethod = new OrderPaymentMethod
                    {
                        Type = (short)PaymentMethodType,
                        CardId = CreditCardId ?? "",
                        Cvv = CreditCardCvv
                    };
                    break;
                case PaymentMethodType.Verifone:
                    order.PaymentMethod = new OrderPaymentMethod
                    {
                        Type = (short)PaymentMethodType,
                    };
                    break;
                case PaymentMethodType.Credit:
                    order.PaymentMethod = new OrderPaymentMethod
                    {
                        Type = (short)PaymentMethodType,
                    };
                    break;
                case PaymentMethodType.SaludCorporativa:
                    order.PaymentMethod = new OrderPaymentMethod
                    {
                        Type = (short)PaymentMethodType,
                    };
                    break;
            }

            if (HasInsurance())
            {
                order.Insurance = new OrderInsurance
                {
                    Insurance_Id = InsuranceId,
                    Nombre = InsuranceName,
                    Cobertura = Cobertura
                };
                order.PrescriptionPhotoFileName = PrescriptionFile;
                // The same stream object is passed on, so whoever reads it from the order consumes
                // this checkout's stream.
                order.PrescriptionPhoto = PrescriptionPhoto;
            }

            return order;
        }


    }
}
