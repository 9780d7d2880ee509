/*
 * Describes one cart line and, through OriginatingOrderInfo, an earlier order and the quantity
 * that came from it. AppCart merges lines by ItemId and sums SalePrice and MsrpPrice times
 * Quantity.
 */
using System;
using System.Collections.Generic;

namespace App2_2019
{
    public class CartItem
    {
        /// <summary>
        /// Not stored: each read returns AppCart's current cart id, so every item reports the same
        /// id.
        /// </summary>
        public Guid ShopingCartId { get => AppCart.ShoppingCartId; }
        public int ItemId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal SalePrice { get; set; }
        public decimal MsrpPrice { get; set; }
        public string ImageUrl { get; set; }
        public int Quantity { get; set; }
        public decimal Tax { get; set; }
        /// <summary>
        /// Always 0.
        /// </summary>
        public int Sku { get => 0;  }
        public bool Validated { get; set; }
        public string Message { get; set; }
        public List<OriginatingOrderInfo> OriginatingOrders { get; set; }
    }

    public class OriginatingOrderInfo
    {
        public int OrderId { get; set; }
        public int Quantity { get; set; }
    }
}
