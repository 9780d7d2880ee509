// DTO: a customer's vehicle for parking pickup.
namespace App2_2019.Models
{
    public class ParkingPickupVehicle
    {
        public string Brand { get; set; }
        public string Model { get; set; }
        public string Year { get; set; }
        public string Color { get; set; }
        public string DisplayName => $"{Brand} {Model} {Year} {Color}";
    }
}
