// DTO: the access tokens of the signed-in user.
namespace App2_2019.Models
{
    public class TokenInfo
    {
        public string Access_Token { get; set; }
        public string Facebook_Access_Token { get; set; }
    }
}
