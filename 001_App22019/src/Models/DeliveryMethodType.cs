// Enum: how an order reaches the customer (the checkout page sends 0 for Delivery, 1 for PickUp).
namespace App2_2019.Models
{
    public enum DeliveryMethodType
    {
        Delivery,
        PickUp
    }
}
