// DTO: the insurance applied to an order and its coverage percent.
namespace App2_2019.Models
{
    public class OrderInsurance
    {
        public int Insurance_Id { get; set; }
        public string Nombre { get; set; }
        public int Cobertura { get; set; }
    }
}
