// DTO: a neighborhood (sector) for addresses.
namespace App2_2019.Models
{
    public class Neighborhood
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
