/*
 * Backs a product detail page. It holds bindable product fields that raise change notifications,
 * quantity and cart commands, a cart count, and a list of suggested products loaded from
 * ProductFactory. Each suggested product is itself a ProductViewModel that shares this instance's
 * AddToCart command, so adding an item from the suggestion list still refreshes this page's
 * CartCount. Picking a suggestion through GoToProductCommand copies its fields into a fresh view
 * model and pushes a new detail page bound to it; only after that does it load the new product's
 * own suggestions. The async void loaders pass their exceptions to App.HandleConnectionException.
 */
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Components.Commands.Cart;
using App2_2019.ViewModels.Interfaces;
using App2_2019.Views;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class ProductViewModel : NotifyPropertyChanged, IProduct
    {
        /// <summary>
        /// Every instance, including each suggestion and each page pushed by GoToProductPage,
        /// starts with Quantity 1 and its own command objects. The AddToCart handler re-reads the
        /// cart size whenever an item is added.
        /// </summary>
        public ProductViewModel()
        {
            Title = StartupResources.ProductDetailPageTitle;
            GoToCartCmd = new GoToCartCommand();
            DecreaseQuantity = new DecreaseQuantityCommand(1);
            IncreaseQuantity = new IncreaseQuantityCommand();
            // Set after the quantity commands are created because its setter also raises change
            // notifications for those command properties.
            Quantity = 1;

            AddToCart = new AddToCartCommand();
            AddToCart.OnItemAdded += (o, e) => { GetCartCount(); };

            SuggestedProducts = new ObservableCollection<ProductViewModel>();
        }

        private int cartCount;
        private string imageUrl;
        private int quantity;
        private bool onSale;
        private bool isSaleable;
        private ActionNavbarComponent actionNavbar;
        private int itemId;
        private string name;
        private string description;
        private decimal salePrice;
        private decimal msrpPrice;
        private long barCode;
        private string disclaimer;
        private decimal tax;


        #region Properties
        public string Title { get; set; }

        /// <summary>
        /// Reads the item count of the shared AppCart into CartCount, whose setter raises the
        /// change notification for bindings.
        /// </summary>
        public void GetCartCount()
        {
            CartCount = AppCart.CartItems.Count;
        }

        public int CartCount
        {
            get { return cartCount; }
            set
            {
                cartCount = value;
                OnPropertyChanged(nameof(CartCount));
            }
        }
        public ActionNavbarComponent ActionNavbar
        {
            get { return actionNavbar; }
            set
            {
                actionNavbar = value;
                OnPropertyChanged(nameof(ActionNavbar));
            }
        }
        public int ItemId
        {
            get { return itemId; }
            set
            {
                itemId = value;
                OnPropertyChanged(nameof(ItemId));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public decimal SalePrice
        {
            get { return salePrice; }
            set
            {
                salePrice = value;
                OnPropertyChanged(nameof(SalePrice));
            }
        }

        public decimal MsrpPrice
        {
            get { return msrpPrice; }
            set
            {
                msrpPrice = value;
                OnPropertyChanged(nameof(MsrpPrice));
            }
        }

        public string ImageUrl
        {
            get { return imageUrl; }
            set
            {
                imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }


        /// <summary>
        /// Read from the current main page on every access and never announced through a change
        /// notification, so a binding keeps the width it last read.
        /// </summary>
        public double ScreenWidth => Application.Current.MainPage.Width;

        /// <summary>
        /// Besides Quantity, notifies both quantity command properties so anything bound to them
        /// re-reads them after each change.
        /// </summary>
        public int Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(DecreaseQuantity));
                OnPropertyChanged(nameof(IncreaseQuantity));
            }
        }

        public bool OnSale
        {
            get { return onSale; }
            set
            {
                onSale = value;
                OnPropertyChanged(nameof(OnSale));
            }
        }

        public bool IsSaleable
        {
            get { return isSaleable; }
            set
            {
                isSaleable = value;
                OnPropertyChanged(nameof(IsSaleable));
                OnPropertyChanged(nameof(IsNotSaleable));
            }
        }

        /// <summary>
        /// Has no setter, so the IsSaleable setter raises its change notification.
        /// </summary>
        public bool IsNotSaleable
        {
            get { return !IsSaleable; }
        }

        public long BarCode
        {
            get { return barCode; }
            set
            {
                barCode = value;
                OnPropertyChanged(nameof(BarCode));
            }
        }

        public string Disclaimer
        {
            get { return disclaimer; }
            set
            {
                disclaimer = value;
                OnPropertyChanged(nameof(Disclaimer));
                OnPropertyChanged(nameof(HasDisclaimer));
            }
        }

        /// <summary>
        /// True for any non-empty Disclaimer, including whitespace-only text; the Disclaimer setter
        /// announces changes to it.
        /// </summary>
        public bool HasDisclaimer
        {
            get { return !string.IsNullOrEmpty(Disclaimer); }
        }

        public AddToCartCommand AddToCart { get; set; }
        public GoToCartCommand GoToCartCmd { get; set; }
        public IncreaseQuantityCommand IncreaseQuantity { get; }
        public DecreaseQuantityCommand DecreaseQuantity { get; }
        public decimal Tax
        {
            get { return tax; }
            set
            {
                tax = value;
                OnPropertyChanged(nameof(Tax));
            }
        }
        /// <summary>
        /// Plain auto-property; GetSuggestedProducts raises its change notification by hand after
        /// updating it.
        /// </summary>
        public bool HasSuggestedProducts { get; set; }
        public ObservableCollection<ProductViewModel> SuggestedProducts { get; }

        /// <summary>
        /// Uses this product's own ItemId, so call it only after ItemId is set; an unset id is 0.
        /// </summary>
        public void GetSuggestedProducts()
        {
            GetSuggestedProducts(ItemId);
        }

        /// <summary>
        /// Replaces the collection only when the result has items. An empty result leaves any
        /// earlier suggestions in place, and HasSuggestedProducts then reflects those. Callers
        /// cannot await this async void method, so the collection fills after the call has
        /// returned.
        /// </summary>
        public async void GetSuggestedProducts(int itemId)
        {
            try
            {
                var list = await ProductFactory.GetSuggestedProducts(itemId);

                if (list.Any())
                {
                    SuggestedProducts.Clear();
                    foreach (var item in list)
                    {
                        // Sharing this page's AddToCart means items added from a suggestion fire
                        // this instance's OnItemAdded handler and refresh its CartCount.
                        SuggestedProducts.Add(new ProductViewModel
                        {
                            ItemId = item.Id,
                            Name = item.Name,
                            Description = item.Detail,
                            ImageUrl = GetImageLink(item.ImageLink),
                            SalePrice = item.Price,
                            MsrpPrice = item.RetailPrice.Value,
                            IsSaleable = item.AllowSale,
                            OnSale = item.OnSale,
                            Tax = item.Tax,
                            Disclaimer = item.Disclaimer,
                            AddToCart = AddToCart,
                        });
                    }
                }

                HasSuggestedProducts = SuggestedProducts.Any();
                OnPropertyChanged(nameof(HasSuggestedProducts));
            }
            catch (System.Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        /// <summary>
        /// Uses a default product image path when the link is null, empty or whitespace, then
        /// prefixes a fixed base address. For example, "a/b.png" becomes the base followed by
        /// "a/b.png".
        /// </summary>
        private string GetImageLink(string imageUrl)
        {
            var img = "Images/Products/DefaultNoImage.png";
            if (!string.IsNullOrWhiteSpace(imageUrl))
            {
                img = imageUrl;
            }

            return $"https://shop.example/{img}";
        }

        /// <summary>
        /// Returns a new Command wrapping GoToProductPage on each read.
        /// </summary>
        public Command<ProductViewModel> GoToProductCommand
        {
            get
            {
                return new Command<ProductViewModel>(GoToProductPage);
            }
        }

        /// <summary>
        /// Copies the tapped product's display fields into a new view model instead of binding the
        /// tapped one, so the pushed page gets its own quantity, commands and suggestion list.
        /// Suggestions for the new page are requested only after the push completes. A null
        /// argument does nothing.
        /// </summary>
        private async void GoToProductPage(ProductViewModel product)
        {
            try
            {
                if (product != null)
                {
                    var item = new ProductViewModel
                    {
                        ItemId = product.ItemId,
                        Name = product.Name,
                        Description = product.Description,
                        ImageUrl = product.ImageUrl,
                        SalePrice = product.SalePrice,
                        MsrpPrice = product.MsrpPrice,
                        IsSaleable = product.IsSaleable,
                        OnSale = product.OnSale,
                        Tax = product.Tax,
                        Disclaimer = product.Disclaimer,
                    };
                    var productDetail = new ProductDetailPage(product.ItemId)
                    {
                        BindingContext = item
                    };
                    await App.Navigation.PushAsync(productDetail);
                    item.GetSuggestedProducts(item.ItemId);
                    product = null;
                }
            }
            catch (System.Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }
        #endregion Properties

        public int Id { get; internal set; }
    }
}
