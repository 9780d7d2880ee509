/*
 * Backs a category picker shown as a modal. The constructor and SearchCommand both run
 * GetProductCategories with the current SearchText. That method swaps in a new Categories
 * collection, fills it from ProductFactory and reports errors through
 * App.Instance.HandleException. Picking a category hands it to the caller from the constructor and
 * closes the modal.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.LookupModals
{
    public class ProductCategoriesLookupViewModel : BaseViewModel
    {
        IProductCategoriesLookupCaller Caller;

        private bool isLoading;
        public bool IsLoading { get => isLoading; set { isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        public ICommand SearchCommand { get; set; }
        public CloseModalCommand CloseCommand { get; set; }

        private string searchText;
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                // Changing the text does not search; SearchCommand must run.
                OnPropertyChanged(nameof(SearchText));
            }
        }

        private ProductCategory selectedCategory;
        public ProductCategory SelectedCategory
        {
            get => selectedCategory;
            set
            {
                selectedCategory = value;
                OnPropertyChanged(nameof(SelectedCategory));

                // A null selection only clears the field; a category is passed to Caller and the
                // modal starts closing.
                if (selectedCategory != null)
                {
                    Caller.SetCategoryValues(selectedCategory);
                    App.Navigation.PopModalAsync();
                }
            }
        }

        ObservableCollection<ProductCategory> categories;
        /// <summary>
        /// Replaced on every load, so the setter's change notice is what makes bound lists pick up
        /// the new collection.
        /// </summary>
        public ObservableCollection<ProductCategory> Categories
        {
            get => categories;
            set
            {
                categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        public ProductCategoriesLookupViewModel(IProductCategoriesLookupCaller caller)
        {
            Title = Resources.StartupResources.CategoriesTitle;
            Caller = caller;

            SearchCommand = new Command(GetProductCategories);
            CloseCommand = new CloseModalCommand();
            GetProductCategories();
        }

        async void GetProductCategories()
        {
            try
            {
                // The list is emptied before the request, so it stays empty if the request fails
                // or returns nothing.
                Categories = new ObservableCollection<ProductCategory>();
                IsLoading = true;

                // This local list shadows the Categories backing field; it holds the fetched data,
                // which is copied into Categories below.
                var categories = await ProductFactory.GetCategories(SearchText);

                // Only execute the 'if' statement if we have at least one category in our list.
                // This means, do not show "Todas las categorias" if there were no products returned.
                if (categories.Any())
                {
                    categories.Add(GetDefaultCategory());

                    // We took the default category "Todas las categorias" out of the list so we could
                    // sort the list by name first, then we will move the default at the begining of the list.
                    categories = categories.OrderByDescending(x => x.Id == 0).ThenBy(x => x.Name).ToList();

                    categories.ForEach(x => Categories.Add(x));
                }
            }
            catch (Exception e)
            {
                App.Instance.HandleException(e);
            }
            finally
            {
                // Runs on success and on failure, so the loading indicator is always turned off.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Sets only Name; the sort in GetProductCategories moves entries whose Id is 0 to the
        /// front.
        /// </summary>
        public static ProductCategory GetDefaultCategory()
        {
            return new ProductCategory
            {
                Name = "Todas las categorias"
            };
        }
    }
}
