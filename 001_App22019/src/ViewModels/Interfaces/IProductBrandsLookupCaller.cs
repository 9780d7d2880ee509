// Interface: receives the brand chosen in the brands lookup.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IProductBrandsLookupCaller
    {
        void SetBrandValues(App2_2019.Models.ProductBrand brand);
    }
}
