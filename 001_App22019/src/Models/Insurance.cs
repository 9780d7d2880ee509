// DTO: a health insurance of the signed-in user, with its document and card photos.
using System.IO;

namespace App2_2019.Models
{
    public class Insurance
    {
        public int InsuranceId { get; set; }
        public string InsuranceName { get; set; }
        public string InsuranceNumber { get; set; }
        public string IdentityNumber { get; set; }
        public string IdentityImageLink { get; set; }
        public string CarnetImageLink { get; set; }
        public Stream DocumentPhoto { get; set; }
        public string DocumentPhotoFileName { get; set; }
        public Stream CarnetPhoto { get; set; }
        public string CarnetPhotoFileName { get; set; }
    }
}
