// DTO: the account data returned by an Apple sign-in.
namespace App2_2019.Models
{
    public class AppleAccount
    {
        public string Token { get; set; }
        public string AuthorizationCode { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
