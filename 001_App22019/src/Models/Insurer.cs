// DTO: an insurance company.
namespace App2_2019.Models
{
    public class Insurer
    {
        /// <summary>
        /// Insurance_Id matches OrderInsurance.Insurance_Id, which also carries Nombre.
        /// </summary>
        public int Insurance_Id { get; set; }
        public string Nombre { get; set; }
        public string Name { get; set; }
    }
}
