// DTO: another person allowed to collect a pickup order.
namespace App2_2019.Models
{
    public class AdditonalPickupContact
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
