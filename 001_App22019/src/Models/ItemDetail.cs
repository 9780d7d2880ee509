// DTO: the full detail of one product.
namespace App2_2019.Models
{
    public class ItemDetail
    {
        public int ProductId { get; set; }
        public string Nombre { get; set; }
        public string Producto_Nombre { get; set; }
        public string ThumbnailImage { get; set; }
        /// <summary>
        /// Unlike in Item, Price and OnSale are nullable here, so readers must handle missing
        /// values. Item's Tax field is named TaxRate here.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? RetailPrice { get; set; }
        public bool AllowSale { get; set; }
        public bool? OnSale { get; set; }
        public decimal TaxRate { get; set; }
        public string Disclaimer { get; set; }
    }
}
