// DTO: this device's push notification hub registration, kept in secure storage.
namespace App2_2019.Models
{
    public class HubRegistrationInfo
    {
        public string Token { get; set; }
        public string PNSHandle { get; set; }
        public string RegistrationId { get; set; }
        public string RegistrationUserId { get; set; }
        public string[] Tags { get; set; }
    }
}
