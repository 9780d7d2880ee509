// Enum: how an order is paid; 0 means no payment method selected.
namespace App2_2019.Models
{
    public enum PaymentMethodType
    {
        Cash = 1,
        CreditCard = 2,
        Verifone,
        Credit,
        SaludCorporativa,
        Insurance
    }
}
