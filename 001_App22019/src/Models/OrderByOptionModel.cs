// DTO: a sort order offered by the product filter.
namespace App2_2019.Models
{
    public class OrderByOptionModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
