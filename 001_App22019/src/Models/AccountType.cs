// Enum: the third-party account a user signs in with.
namespace App2_2019.Models
{
    public enum AccountType
    {
        Facebook = 1,
        Apple
    }
}
