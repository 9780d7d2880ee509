// DTO: an order as it is validated and submitted at checkout.
using System;
using System.Collections.Generic;
using System.IO;

namespace App2_2019.Models
{
    public class Order
    {
        public Guid ShoppingCartId { get; set; }
        public OrderDeliveryMethod DeliveryMethod { get; set; }
        public IEnumerable<OrderItem> Products { get; set; }
        public OrderPaymentMethod PaymentMethod { get; set; }
        public OrderInsurance Insurance { get; set; }
        public string PrescriptionPhotoFileName { get; set; }
        public Stream PrescriptionPhoto { get; set; }
    }
}
