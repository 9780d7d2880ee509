// DTO: a product of a catalogue list.
namespace App2_2019.Models
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string ImageLink { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Price is a plain decimal, but RetailPrice is nullable and may be missing.
        /// </summary>
        public decimal? RetailPrice { get; set; }
        /// <summary>
        /// AllowSale and Disclaimer have the same names as the CheckoutStatus fields.
        /// </summary>
        public bool AllowSale { get; set; }
        public bool OnSale { get; set; }
        public decimal Tax { get; set; }
        public string Disclaimer { get; set; }
    }
}
