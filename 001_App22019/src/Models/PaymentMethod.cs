// DTO: a payment method offered to the signed-in user (Type holds a PaymentMethodType value).
namespace App2_2019.Models
{
    public class PaymentMethod
    {
        public string Id { get; set; }
        public byte Type { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string TextIcon { get; set; }
        public bool Enabled { get; set; }
        public bool IsCreditCardPending { get; set; }
    }
}
