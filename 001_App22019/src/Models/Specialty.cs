// DTO: a medical specialty.
namespace App2_2019.Models
{
    public class Specialty
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
