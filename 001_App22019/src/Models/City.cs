// DTO: a city (municipality) for addresses and the medical directory.
namespace App2_2019.Models
{
    public class City
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
