// DTO: a product category.
namespace App2_2019.Models
{
    public class ProductCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
