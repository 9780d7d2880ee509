// Filters of the product list (order, category, brand, deals, on sale); "Aplicar" hands them back to the list.
using System;
using System.Linq;
using App2_2019.ViewModels.Components;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Each component keeps its own filter state, and applying the filters hands this whole view
    /// model to the listener, which reads the components from it.
    /// </summary>
    public class ProductsFilterPageViewModel : BaseViewModel
    {
        #region encapsulation
        public OrderByFilterComponent OrderByFilterComponent { get; }
        public CategoriesLookupComponent CategoriesComponent { get; }
        public BrandsLookupComponent BrandsComponent { get; }
        public DealsFilterComponent DealsComponent { get; }
        public OnSaleFilterComponent OnSaleFilterComponent { get; }
        public Command ApplyFiltersCommand { get; }
        #endregion

        #region events
        /// <summary>
        /// The argument is this view model, so the listener reads every filter from one object.
        /// </summary>
        public event EventHandler<ProductsFilterPageViewModel> OnPropertySaved;
        #endregion

        public ProductsFilterPageViewModel()
        {
            Title = "Filtros";
            OrderByFilterComponent = new OrderByFilterComponent();
            CategoriesComponent = new CategoriesLookupComponent();
            BrandsComponent = new BrandsLookupComponent();
            DealsComponent = new DealsFilterComponent();
            OnSaleFilterComponent = new OnSaleFilterComponent();
            ApplyFiltersCommand = new Command(ApplyFilters);
        }

        private async void ApplyFilters()
        {
            // The listener runs before the page is popped; with no listener attached, the filters
            // only close.
            OnPropertySaved?.Invoke(this, this);

            // One page is popped only when a ProductsFilterPage is somewhere in the navigation
            // stack.
            if (App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(ProductsFilterPage)))
                await App.Navigation.PopAsync();
        }
    }
}
