// DTO: a shipping address of the signed-in user.
namespace App2_2019.Models
{
    /// <summary>
    /// ShippingAddressId and SectorId are nullable ints and may be missing, while MunicipalityId
    /// and ProvinceId are strings. Each id travels with its display name.
    /// </summary>
    public class Address
    {
        public int? ShippingAddressId { get; set; }
        public string AddressName { get; set; }
        public string MunicipalityId { get; set; }
        public string MunicipalityName { get; set; }
        public int? SectorId { get; set; }
        public string SectorName { get; set; }
        public string Number { get; set; }
        public string Phone { get; set; }
        public string PostalCode { get; set; }
        public string Reference { get; set; }
        public string ProvinceId { get; set; }
        public string ProvinceName { get; set; }
        public string Street { get; set; }
        public string Alert { get; set; }
    }
}
