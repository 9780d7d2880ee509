/*
 * Paged product list for a page configured from the menu. The constructor reads the optional Title
 * parameter, creates a fresh filter model, subscribes to its save event and loads page 1. GetItems
 * reads the CollectionType parameter and the filter values, fetches one page of PageSize items
 * from ProductFactory and adds them as ProductViewModels, clearing the list first when it loads
 * page 1. Scrolling requests the next page through OnItemAppearing, while search, refresh and
 * saved filters restart at page 1. IsLoading is the shared guard against overlapping loads, and
 * selecting a row fetches the full detail and pushes a product page.
 */
using App2_2019.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using App2_2019.Services;
using App2_2019.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Components.Commands.Product;
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components
{
	public class FeaturedItemListComponent : IPageComponent, INotifyPropertyChanged
	{
		public ICollection<MenuOptionParameter> Parameters { get; set; }

		public FeaturedItemListComponent(ICollection<MenuOptionParameter> parameters)
		{
			Parameters = parameters;
			Products = new ObservableCollection<ProductViewModel>();
			ComponentType = ComponentType.FeaturedItemList;

			// Title stays null when the parameters hold no Title key; when there are several, only
			// the first Title entry is used.
			if (Parameters.Any(x => x.Key == "Title"))
			{ Title = Parameters.FirstOrDefault(x => x.Key == "Title").Value.ToString(); }

			CartCommand = new GoToCartCommand();
			ProductFilterPageCommand = new GoToProductFilterPageCommand();

			// Filters must exist before the subscription below, or the += would dereference null.
			// Calling SetFiltersValue without an argument creates a new filter model.
			SetFiltersValue();
			// Saving filters calls ApplyFilters, which replaces Filters with the saved model and
			// reloads from page 1.
			Filters.OnPropertySaved += ApplyFilters;
			SearchCommand = new Command(SearchItem);
			RefreshCommand = new Command(RefreshItems);

			IsRefreshing = false;
			// CartCount is read once here and changes later only when GetCartCount is called
			// again.
			GetCartCount();
			// This is the initial load. IsLoading is still false at this point, so page 1 is
			// fetched.
			RefreshItems();
		}

		public GoToCartCommand CartCommand { get; }
		public GoToProductFilterPageCommand ProductFilterPageCommand { get; set; }

		#region Properties
		#region -> Filters Property
		private ProductsFilterPageViewModel filters;
		public ProductsFilterPageViewModel Filters
		{
			get =>
				filters;
			set
			{
				filters = value;
				OnPropertyChanged("Filters");
			}
		}
		#endregion

		public string Title { get; set; }

		/// <summary>
		/// Copies the current number of entries in the shared cart into the bindable CartCount.
		/// </summary>
		public void GetCartCount()
		{
			CartCount = AppCart.CartItems.Count;
		}

		public int CartCount
		{
			get => cartCount;
			set
			{
				cartCount = value;
				OnPropertyChanged("CartCount");
			}
		}
		private int cartCount;

		public bool IsLoading
		{
			get => isLoading;
			set
			{
				isLoading = value;
				OnPropertyChanged("IsLoading");
			}
		}
		private bool isLoading;

		public bool IsRefreshing
		{
			get => isRefreshing;
			set
			{
				isRefreshing = value;
				OnPropertyChanged("IsRefreshing");
			}
		}
		private bool isRefreshing;

		public bool IsEmpty
		{
			get => isEmpty;
			set
			{
				isEmpty = value;
				OnPropertyChanged("IsEmpty");
			}
		}
		private bool isEmpty;

		public int OrderNumber { get; set; }
		public string Name { get; set; }
		public ComponentType ComponentType { get; }

		public List<SelectItem> SearchFilters { get; set; }

		public SelectItem SelectedFilter
		{
			get => selectedFilter;
			set
			{
				selectedFilter = value;
				OnPropertyChanged("SelectedFilter");
			}
		}
		private SelectItem selectedFilter;

		public int SelectedIndex
		{
			get => selectedIndex;
			set
			{
				selectedIndex = value;
				OnPropertyChanged("SelectedIndex");
			}
		}
		private int selectedIndex;

		public ObservableCollection<ProductViewModel> Products { get; }

		/// <summary>
		/// Setting a row starts GoToProductPage. That method sets this property back to null, which
		/// re-enters the setter but does nothing for a null value.
		/// </summary>
		public ProductViewModel SelectedItem
		{
			get => selectedItem;
			set
			{
				selectedItem = value;
				OnPropertyChanged("SelectedItem");
				GoToProductPage();
			}
		}
		private ProductViewModel selectedItem;

		/// <summary>
		/// Fetches the full product by the tapped row's ItemId, pushes a detail page, then clears
		/// the selection and the search text. IsLoading is raised for the whole sequence and
		/// lowered in finally, even when the fetch or the push throws.
		/// </summary>
		private async void GoToProductPage()
		{
			if (SelectedItem != null)
			{
				try
				{
					IsLoading = true;
					ProductViewModel fullSelectedItem = await GetProductById(SelectedItem.ItemId);
					// A failed fetch opens no page; the row is released so it can be tapped again.
					if (fullSelectedItem == null)
					{
						SelectedItem = null;
						return;
					}
					// Id takes the tapped row's ItemId, the same key that was used for the fetch.
					fullSelectedItem.Id = SelectedItem.ItemId;
					ProductDetailPage productDetailPage = new ProductDetailPage(fullSelectedItem);

					await App.Navigation.PushAsync(productDetailPage);
					// Clearing the selection after the push lets the same row be selected again
					// later.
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
		/// Maps the ItemDetail fetched from ProductFactory field by field into a ProductViewModel.
		/// The image path goes through GetImageLink, and TaxRate is cast to decimal.
		/// </summary>
		private async Task<ProductViewModel> GetProductById(int itemId)
		{
			// The failure is reported here and null is returned.
			ProductViewModel product = null;
			try
			{
				ItemDetail itemDetail = await ProductFactory.GetItemById(itemId);
				product = new ProductViewModel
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
		/// Falls back to the default no-image path when imageUrl is null, empty or whitespace, then
		/// prefixes the fixed shop base address. For example, an empty value yields the base
		/// address followed by Images/Products/DefaultNoImage.png.
		/// </summary>
		private string GetImageLink(string imageUrl)
		{
			string imageLink = "Images/Products/DefaultNoImage.png";
			if (!string.IsNullOrWhiteSpace(imageUrl))
			{ imageLink = imageUrl; }
			return $"https://shop.example/{imageLink}";
		}
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Search Methods

		public string SearchText
		{
			get => searchText;
			set
			{
				searchText = value;
				OnPropertyChanged("SearchText");
			}
		}
		public string searchText;

		public GoToCartCommand GoToCartCmd { get; set; }
		public ICommand SearchCommand { get; set; }
		public ICommand RefreshCommand { get; set; }
		public int PageNumber { get; set; }
		public int PageSize { get { return 20; } }

		/// <summary>
		/// Search reloads from page 1 with the current SearchText, which GetItems passes to every
		/// ProductFactory call.
		/// </summary>
		private void SearchItem()
		{
			RefreshItems();
		}

		private async void RefreshItems()
		{
			// While a load runs the refresh is dropped before PageNumber changes, so that load
			// still lands on its own page.
			if (IsLoading)
			{ return; }
			PageNumber = 1;
			await GetItems();
		}

		/// <summary>
		/// Loads the page given by PageNumber and returns at once when a load is already running.
		/// When there is no CollectionType parameter, items stays empty, so a page 1 load just
		/// clears the list and sets IsEmpty to true.
		/// </summary>
		private async Task GetItems()
		{
			try
			{
				if (IsLoading)
				{ return; }
				IsLoading = true;
				IsRefreshing = false;
				List<Models.Item> items = new List<Models.Item>();

				// Get Parameters from main Menu configuration
				if (Parameters.Any(x => x.Key == "CollectionType"))
				{
					MenuOptionParameter mop = Parameters.FirstOrDefault(x => x.Key == "CollectionType");
					// A blank category or the value "0" means no category filter and becomes an
					// empty string. The brand filter on the next line follows the same rule.
					string categoryFilter = string.IsNullOrWhiteSpace(Filters.CategoriesComponent.Value) || Filters.CategoriesComponent.Value == "0" ? "" : Filters.CategoriesComponent.Value;
					string brandFilter = string.IsNullOrWhiteSpace(Filters.BrandsComponent.Value) || Filters.BrandsComponent.Value == "0" ? "" : Filters.BrandsComponent.Value;
					bool deals = Filters.DealsComponent.IsChecked;
					bool onSaleFilter = Filters.OnSaleFilterComponent.IsChecked;
					string orderByFilter = Filters.OrderByFilterComponent.Value;

					// Store passes every filter. Deals forces the deals box to checked and passes
					// no on-sale filter. Any other value, including a Value that is not a string,
					// applies only the search text, category and brand.
					switch (mop.Value as string)
					{
						/// Here I'm going to handle the items showing, like all store items, just deals match with filters 
						/// or all items matching with filters.
						case "Store":
							items = await ProductFactory.GetItems(PageNumber, PageSize, SearchText, categoryFilter, brandFilter, null, orderByFilter, deals, onSaleFilter);
							break;
						case "Deals":
							// The change stays on the shared Filters model, so deals remains
							// checked in later loads.
							Filters.DealsComponent.IsChecked = true;
							items = await ProductFactory.GetItems(PageNumber, PageSize, SearchText, categoryFilter, brandFilter, "", orderByFilter, Filters.DealsComponent.IsChecked, null);
							break;
						default:
							items = await ProductFactory.GetItems(PageNumber, PageSize, SearchText, categoryFilter, brandFilter, "", "", null, null);
							break;
					}
				}

				// Loading page 1 replaces the list; later pages append to it.
				if (PageNumber == 1)
				{ Products.Clear(); }

				SetProductsValues(items);

				IsEmpty = Products == null || !Products.Any();
				IsLoading = false;
			}
			catch (OperationCanceledException)
			{
				IsLoading = false;
			}
			catch (Exception ex)
			{
				IsLoading = false;
				App.Instance.HandleException(ex);
			}
		}

		/// <summary>
		/// Applies the same default-image fallback and base-address prefix as GetImageLink, inline
		/// for each list item, then appends the item to Products.
		/// </summary>
		private void SetProductsValues(List<Models.Item> items)
		{
			foreach (var item in items)
			{
				string imageLink = "Images/Products/DefaultNoImage.png";
				if (!string.IsNullOrWhiteSpace(item.ImageLink))
				{ imageLink = item.ImageLink; }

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

		/// <summary>
		/// Called as rows appear while scrolling. It does nothing until more than 5 products are
		/// listed.
		/// </summary>
		internal async void OnItemAppearing()
		{
			if (Products.Count() > 5)
			{
				// With 20 products loaded this gives page 2, and with 40 it gives page 3. With 25
				// it still gives page 2, so a short last page requests nothing more once page 2 is
				// set. While a load runs PageNumber is kept, so a later scroll asks for the page.
				int page = (Products.Count / PageSize) + 1;
				if (PageNumber != page && !IsLoading)
				{
					PageNumber = page;
					await GetItems();
				}
			}
			Task.WaitAll();
		}
		#endregion

		#region Filters

		/// <summary>
		/// The saved filter model arrives as the event argument and becomes the new Filters before
		/// the list reloads from page 1.
		/// </summary>
		private async void ApplyFilters(object sender, ProductsFilterPageViewModel e)
		{
			SetFiltersValue(e);
			RefreshItems();
		}

		/// <summary>
		/// A null argument creates a fresh default filter model; otherwise the given model is used
		/// as it is.
		/// </summary>
		public void SetFiltersValue(ProductsFilterPageViewModel filters = null)
		{
			if (filters != null)
			{
				Filters = filters;
			}
			else
			{
				Filters = new ProductsFilterPageViewModel();
			}
		}
		#endregion
	}
}
