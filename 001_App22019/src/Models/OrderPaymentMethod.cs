// DTO: the payment method of an order (Type holds a PaymentMethodType value).
namespace App2_2019.Models
{
    public class OrderPaymentMethod
    {
        public short Type { get; set; }
        public decimal CashAmount { get; set; }
        public string CardId { get; set; }
        public string Cvv { get; set; }
    }
}
