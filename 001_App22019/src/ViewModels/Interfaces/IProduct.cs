// Interface: a product whose quantity the cart commands change.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IProduct
    {
        int ItemId { get; }
        int Quantity { get; set; }
    }
}
