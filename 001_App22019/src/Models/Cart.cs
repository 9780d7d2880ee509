// DTO: the shopping cart as it is saved and sent to the API.
using System;
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class Cart
    {
        public string UserId { get; set; }
        public List<CartItem> Items { get; set; }
        public DateTime LastUpdatedTime { get; set; }
        public Guid ShoppingCartId { get; set; }
        public short Status { get; set; }
    }
}
