// Interface: receives the category chosen in the categories lookup.
namespace App2_2019.ViewModels.Interfaces
{
    public interface IProductCategoriesLookupCaller
    {
        void SetCategoryValues(App2_2019.Models.ProductCategory productCategory);
    }
}
