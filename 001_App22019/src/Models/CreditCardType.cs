// DTO: a credit card brand with its input mask and validation patterns.
namespace App2_2019.Models
{
    public class CreditCardType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Mask { get; set; }
        public string RegEx { get; set; }
        public string CvvRegEx { get; set; }
    }
}
