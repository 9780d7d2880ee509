// DTO: one product line of an order.
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class OrderItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal MsrpPrice { get; set; }
        public int Sku { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Tax { get; set; }
        public int Units { get; set; }
        public List<OriginatingOrderInfo> OriginatingOrders { get; set; }
        /// <summary>
        /// Formats with the current culture's currency format. Units 2 and Price 3.5 give "2 x
        /// $3.50" under en-US.
        /// </summary>
        public string DisplaySalePrice => $"{Units} x {Price:C}";
    }
}
