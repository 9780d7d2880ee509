/*
 * Shows one product's details, either from a view model the caller already built or by fetching a
 * product by id and copying its fields into a new view model. Each time the page appears it
 * refreshes the cart count and calls LoadItem. LoadItem fetches the product only while IsLoaded is
 * false and asks for suggested products only once per page. IsLoading is raised around the fetch
 * for the bound UI.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage
    {
        private bool isLoading;
        public int ItemId { get; }
        public bool IsLoaded { private set; get; }
        public bool IsSuggestedProductsLoaded { private set; get; }

        public bool IsLoading
        {
            get => isLoading;
            private set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// The view model arrives filled, so IsLoaded starts true and no fetch happens; ItemId
        /// stays 0.
        /// </summary>
        public ProductDetailPage(ProductViewModel product)
        {
            InitializeComponent();

            ItemId = 0;
            IsLoaded = true;
            IsSuggestedProductsLoaded = false;
            BindingContext = product;
        }

        /// <summary>
        /// Starts with an empty view model that LoadItem fills on the first appearance.
        /// </summary>
        public ProductDetailPage(int itemId)
        {
            InitializeComponent();

            ItemId = itemId;
            IsLoaded = false;
            IsSuggestedProductsLoaded = false;
            BindingContext = new ProductViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = (ProductViewModel)this.BindingContext;
            viewModel.GetCartCount();

            LoadItem();
        }

        /// <summary>
        /// Being async void, the caller cannot await it, so all failures are caught and handled
        /// here.
        /// </summary>
        public async void LoadItem()
        {
            try
            {
                if (!IsLoaded)
                {
                    IsLoading = true;

                    await GetProductById(ItemId);

                    IsLoaded = true;
                }

                if (!IsSuggestedProductsLoaded)
                {
                    var viewModel = (ProductViewModel)BindingContext;
                    viewModel.GetSuggestedProducts();

                    IsSuggestedProductsLoaded = true;
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
            finally
            {
                // Runs even when nothing was fetched or the fetch failed, so the loading state
                // never stays stuck on.
                IsLoading = false;
            }
        }

        private async Task GetProductById(int itemId)
        {
            var viewModel = (ProductViewModel)BindingContext;

            try
            {
                var product = await ProductFactory.GetItemById(itemId);

                // Id keeps the requested id, while ItemId takes the product's own ProductId.
                viewModel.Id = itemId;
                viewModel.ItemId = product.ProductId;
                viewModel.Name = product.Nombre;
                viewModel.Description = product.Producto_Nombre;
                viewModel.ImageUrl = GetImageLink(product.ThumbnailImage);
                // If a later line throws, the fields assigned before it stay set on the view
                // model.
                viewModel.SalePrice = product.Price.Value;
                viewModel.MsrpPrice = product.RetailPrice.Value;
                viewModel.IsSaleable = product.AllowSale;
                viewModel.OnSale = product.OnSale.Value;
                viewModel.Tax = (decimal)product.TaxRate;
                viewModel.Disclaimer = product.Disclaimer;
            }
            catch (Exception)
            {
                // LoadItem reports it and leaves IsLoaded false, so the next appearance fetches again.
                throw;
            }
        }

        /// <summary>
        /// Null, empty or whitespace paths fall back to the default image, and the result is always
        /// prefixed with the shop's base address.
        /// </summary>
        private string GetImageLink(string imageUrl)
        {
            var image = "Images/Products/DefaultNoImage.png";

            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                image = imageUrl;
            }

            return $"https://shop.example/{image}";
        }
    }
}
