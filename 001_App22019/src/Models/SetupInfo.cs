// DTO: the session and first-run flags kept on the device.
namespace App2_2019.Models
{
    public class SetupInfo
    {
        public TokenInfo TokenInfo { get; set; }
        public User UserInfo { get; set; }
        public bool CheckoutNewFeaturesShowed { get; set; }
        public bool CreditCardNewFeaturesShowed { get; set; }
    }
}
