// DTO: a product brand.
namespace App2_2019.Models
{
    public class ProductBrand
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
