// DTO: a user profile.
using System;

namespace App2_2019.Models
{
    /// <summary>
    /// Serves as the body posted by registration and profile updates, as the shape read back from
    /// the account and Facebook-user endpoints, and as SetupInfo.UserInfo in the stored session.
    /// </summary>
    public class User
    {
        public string UserId { get; set; }
        public int CustomerId { get; set; }
        public string Role { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Goes out with the rest of the object to the register and user endpoints, and is filled
        /// by GetUserInfo only if the API's JSON carries it.
        /// </summary>
        public string Password { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string HomePhoneNumber { get; set; }
        public string CellPhoneNumber { get; set; }
        public string Document_id { get; set; }
        public string TelbelorCard { get; set; }
        public string Fax { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// 1 = Facebook.
        /// </summary>
        public int SocialAccountType { get; set; }
        public string SocialAccountToken { get; set; }
        public string SocialAuthorizationCode { get; set; }
        public string SectorId { get; set; }
        public string SectorName { get; set; }
        public string City { get; set; }
        public string CityName { get; set; }
        public string State { get; set; }
        public string StateName { get; set; }
        /// <summary>
        /// Nullable, so a missing or null value in the JSON leaves it null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FirstOrderDate { get; set; }
    }
}
