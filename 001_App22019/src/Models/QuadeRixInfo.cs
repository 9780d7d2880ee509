// DTO: the loyalty account summary of the signed-in user.
namespace App2_2019.Models
{
    public class QuadeRixInfo
    {
        public double Balance { get; set; }
        public double LastPurchase { get; set; }
        public int LastRedemption { get; set; }
    }
}
