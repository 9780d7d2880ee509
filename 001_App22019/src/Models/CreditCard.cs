// DTO: a credit card of the signed-in user.
namespace App2_2019.Models
{
    public class CreditCard
    {
        public string Id { get; set; }
        public string CardNumber { get; set; }
        public string CardHolderName { get; set; }
        public string OwnerName { get; set; }
        /// <summary>
        /// CardTypeId matches a CreditCardType.Id, whose Mask and RegEx describe that brand's
        /// number. CardType is a separate text field.
        /// </summary>
        public int CardTypeId { get; set; }
        public string CardType { get; set; }
        /// <summary>
        /// Expiration month and year are plain ints, with no range check in this type.
        /// </summary>
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string Cvv { get; set; }
        public short Status { get; set; }
    }
}
