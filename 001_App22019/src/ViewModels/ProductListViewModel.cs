// Product list view model; ViewModelLocator fills it with sample products for the previewer.
using System.Collections.ObjectModel;

namespace App2_2019.ViewModels
{
    public class ProductListViewModel : BaseViewModel
    {
        public ObservableCollection<ProductViewModel> Products { get; } = new ObservableCollection<ProductViewModel>();
    }
}
