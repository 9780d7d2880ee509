/*
 * Shows a paged, searchable list of products from one named list. The constructor loads page 1.
 * SearchCommand and RefreshCommand restart at page 1, and OnItemAppearing loads the next page of
 * PageSize items once more than five are shown. GetItems is the one fetch path: IsLoading acts as
 * its busy flag, each call takes a fresh cancellation token that cancels the previous one, and
 * only page 1 clears Products before the new items are appended. Selecting a product fetches its
 * full detail and opens a detail page.
 */
using App2_2019.Services;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class GenericItemListViewModel : BaseViewModel, Interfaces.ICancellationTokenSource
    {
	    #region Private Variables
	    /// <summary>
	    /// Sent with every product request to choose which list is shown.
	    /// </summary>
	    private readonly string ListName;
        /// <summary>
        /// Replaced on every fetch by GetCancellationToken, so only the latest request holds a live
        /// token.
        /// </summary>
        private CancellationTokenSource TokenSource;
        #endregion

        public GenericItemListViewModel(string title, string listName)
        {
            Title = title;
            ListName = listName;
            TokenSource = new CancellationTokenSource();
            Products = new ObservableCollection<ProductViewModel>();

            //setear comandos
            CartCommand = new Components.Commands.GoToCartCommand();
            SearchCommand = new Command(RefreshItems);
            RefreshCommand = new Command(RefreshItems);

            RefreshItems();
            IsRefreshing = false;
            // The cart count is read once here; GetCartCount is public so that callers can refresh
            // it later.
            GetCartCount();
        }

        public Components.Commands.GoToCartCommand CartCommand { get; }
        /// <summary>
        /// Counts cart entries, not the units inside them.
        /// </summary>
        public void GetCartCount() => CartCount = AppCart.CartItems.Count;

        private int cartCount;
        public int CartCount
        {
            get => cartCount;
            set
            {
                cartCount = value;
                OnPropertyChanged(nameof(CartCount));
            }
        }

        private bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private bool isEmpty;
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }

        private SelectItem selectedFilter;
        public SelectItem SelectedFilter
        {
            get => selectedFilter;
            set
            {
                selectedFilter = value;
                OnPropertyChanged(nameof(SelectedFilter));
            }
        }

        private int selectedIndex;
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        public ObservableCollection<ProductViewModel> Products { get; }

        private ProductViewModel selectedItem;
        public ProductViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));

                // Every assignment, null included, runs GoToProductPage; null makes it do nothing,
                // which is what lets the code below clear the selection.
                GoToProductPage();
            }
        }

        /// <summary>
        /// Builds the detail page from a fresh server fetch rather than from the list row. After a
        /// successful push it clears the selection and SearchText without reloading the list.
        /// </summary>
        private async void GoToProductPage()
        {
            if (SelectedItem != null)
            {
                try
                {
                    IsLoading = true;

                    var product = await GetProductById(SelectedItem.ItemId);
                    // A failed fetch opens no page; the row is released so it can be tapped again.
                    if (product == null)
                    {
                        SelectedItem = null;
                        return;
                    }
                    var productDetailPage = new ProductDetailPage(product);
                    await App.Navigation.PushAsync(productDetailPage);

                    SelectedItem = null;
                    SearchText = "";
                }
                catch (Exception ex)
                {
                    await App.HandleConnectionException(ex);
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Price, RetailPrice and OnSale are read with .Value, so a missing value also ends in the
        /// catch and gives null.
        /// </summary>
        private async Task<ProductViewModel> GetProductById(int itemId)
        {
            ProductViewModel product = null;
            // If the fetch fails, the error is reported and null is returned.
            try
            {
                var itemDetail = await ProductFactory.GetItemById(itemId);
                product = new ProductViewModel()
                {
                    ItemId = itemDetail.ProductId,
                    Name = itemDetail.Nombre,
                    Description = itemDetail.Producto_Nombre,
                    ImageUrl = GetImageLink(itemDetail.ThumbnailImage),
                    SalePrice = itemDetail.Price.Value,
                    MsrpPrice = itemDetail.RetailPrice.Value,
                    IsSaleable = itemDetail.AllowSale,
                    OnSale = itemDetail.OnSale.Value,
                    Tax = (decimal)itemDetail.TaxRate,
                    Disclaimer = itemDetail.Disclaimer
                };
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
            return product;
        }

        /// <summary>
        /// A blank image path is replaced by the default image path before the host prefix is
        /// added.
        /// </summary>
        private string GetImageLink(string imageUrl)
        {
            var imageLink = "Images/Products/DefaultNoImage.png";
            if (!string.IsNullOrWhiteSpace(imageUrl))
                imageLink = imageUrl;
            return $"https://shop.example/{imageLink}";
        }

        public string searchText;
        public string SearchText
        {
            get { return searchText; }
            set 
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public Components.Commands.GoToCartCommand GoToCartCmd { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public int PageNumber { get; set; }
        /// <summary>
        /// Used both as the request size and as the divisor that OnItemAppearing uses to work out
        /// the next page.
        /// </summary>
        public int PageSize { get; } = 20;
        private async void RefreshItems()
        {
            // Search and refresh both restart at page 1, which clears the list once the new
            // results arrive. While a load runs they are dropped before PageNumber changes, so
            // that load still lands on its own page.
            if (IsLoading)
                return;
            PageNumber = 1;
            await GetItems();
        }

        private async Task GetItems()
        {
            try
            {
                if (IsLoading)
                    return;

                // Set before the request is awaited, so overlapping calls return at the check
                // above.
                IsLoading = true;
                // Stops the pull-to-refresh indicator as soon as the request starts, rather than
                // when it ends.
                IsRefreshing = false;

                var items = new System.Collections.Generic.List<Models.Item>();

                // Each fetch cancels the token from the previous one. A cancelled fetch is
                // swallowed below.
                var ct = GetCancellationToken();
                
                items = await ProductFactory.GetProductsByList(ct, ListName, PageNumber, PageSize, SearchText);

                // Page 1 is cleared only after the request succeeds, so a failed or cancelled
                // refresh keeps the old list on screen.
                if (PageNumber == 1)
                    Products.Clear();

                SetProductsValues(items);
                IsEmpty = Products == null || !Products.Any();
                IsLoading = false;
            }
            catch (OperationCanceledException)
            {
                // A cancelled request leaves Products as it was; only the busy flag is released.
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                App.Instance.HandleException(ex);
            }
        }

        /// <summary>
        /// RetailPrice is read with .Value, so a null there throws into GetItems' general catch,
        /// and items added before that point stay in the list.
        /// </summary>
        private void SetProductsValues(System.Collections.Generic.List<Models.Item> items)
        {
            foreach (var item in items)
            {
                var imageLink = "Images/Products/DefaultNoImage.png";
                if (!string.IsNullOrWhiteSpace(item.ImageLink))
                    imageLink = item.ImageLink;
                Products.Add(new ProductViewModel
                {
                    ItemId = item.Id,
                    Name = item.Name,
                    Description = item.Detail,
                    ImageUrl = $"https://shop.example/{imageLink}",
                    SalePrice = item.Price,
                    MsrpPrice = item.RetailPrice.Value,
                    IsSaleable = item.AllowSale,
                    OnSale = item.OnSale,
                    Tax = item.Tax,
                    Disclaimer = item.Disclaimer
                });
            }
        }

        internal async void OnItemAppearing()
        {
            // Paging starts only once more than five products are shown.
            if (Products.Count() > 5)
            {
                // Integer division gives the next page: 20 items give 2, 40 give 3, and a short
                // page of 45 also gives 3.
                var pageNumber = (Products.Count / PageSize) + 1;
                // Repeated appear events for the same page do not send the request again. A short
                // last page gives the same number as before, so the end of the list stops paging.
                // While a load runs PageNumber is kept, so a later scroll asks for the page.
                if (PageNumber != pageNumber && !IsLoading)
                {
                    PageNumber = pageNumber;
                    await GetItems();
                }
            }
            Task.WaitAll();
        }

        /// <summary>
        /// Cancels and disposes the previous source, so a request still running on the old token is
        /// cancelled before the new token is handed out.
        /// </summary>
        public CancellationToken GetCancellationToken()
        {
            TokenSource.Cancel();
            TokenSource.Dispose();

            TokenSource = new CancellationTokenSource();
            return TokenSource.Token;
        }

        ~GenericItemListViewModel() => TokenSource.Cancel();
    }
}
