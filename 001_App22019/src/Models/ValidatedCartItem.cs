// DTO: a cart line as checked by the API against current prices and stock.
namespace App2_2019.Models
{
    public class ValidatedCartItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal SalePrice { get; set; }
        public decimal RetailPrice { get; set; }
        public double Tax { get; set; }
        public bool Validated { get; set; }
        public string Message { get; set; }
    }
}
