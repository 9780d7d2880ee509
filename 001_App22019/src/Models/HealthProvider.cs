// DTO: a doctor or clinic of the medical directory.
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class HealthProvider
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Specialties is not initialized here, so it stays null until assigned.
        /// </summary>
        public IEnumerable<Specialty> Specialties { get; set; }
        public City City { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// An absent value defaults to the enum's zero member, Doctor; Hospital is 1.
        /// </summary>
        public HealthProviderType HealthProviderType { get; set; }
        public string PhoneNumber { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
}
