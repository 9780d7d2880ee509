// One payment method offered at checkout (cash, a saved card, ...); Type holds a PaymentMethodType value.
namespace App2_2019.ViewModels
{
    public class PaymentMethodViewModel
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
