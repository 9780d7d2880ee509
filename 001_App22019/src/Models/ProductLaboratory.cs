// DTO: a product laboratory.
namespace App2_2019.Models
{
    public class ProductLaboratory
    {
    }
}
