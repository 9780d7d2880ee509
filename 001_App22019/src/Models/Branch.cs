// DTO: a store branch.
namespace App2_2019.Models
{
    public class Branch
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Image { get; set; }
        public string Schedule { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
}
