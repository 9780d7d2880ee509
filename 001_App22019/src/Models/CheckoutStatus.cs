// DTO: whether sales are open, with the notice shown when they are not.
namespace App2_2019.Models
{
    public class CheckoutStatus
    {
        public bool AllowSale { get; set; }
        public string Disclaimer { get; set; }
    }
}
