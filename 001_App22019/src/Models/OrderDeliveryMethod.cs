// DTO: the delivery address or pickup branch of an order.
namespace App2_2019.Models
{
    public class OrderDeliveryMethod
    {
        public int AddressId { get; set; }
        public int BranchId { get; set; }
        public bool IsDelivery { get; set; }
        public string PickupTime { get; set; }
        public string PickupPhone { get; set; }
        public AdditonalPickupContact PickupContact { get; set; }
    }
}
