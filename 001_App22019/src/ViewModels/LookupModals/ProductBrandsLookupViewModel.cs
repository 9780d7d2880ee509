/*
 * Backs a searchable, paged brand picker shown as a modal. The constructor loads the first page.
 * SearchCommand and a cleared SearchText start over from the first page, while GoToNextPage
 * appends the page that NextPageUrl points to. Every load runs through GetProductBrands, and the
 * IsLoading flag lets only one run at a time. Picking a brand hands it to the caller given to the
 * constructor and closes the modal.
 */
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace App2_2019.ViewModels.LookupModals
{
    public class ProductBrandsLookupViewModel : BaseViewModel
    {
        IProductBrandsLookupCaller Caller;

        private bool isLoading;
        public bool IsLoading { get => isLoading; set { isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        private bool isRefreshing;
        public bool IsRefreshing { get => isRefreshing; set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); } }

        public ICommand SearchCommand { get; set; }
        public CloseModalCommand CloseCommand { get; set; }

        private string searchText;
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));

                // Only a cleared search box reloads at once; typed text waits for SearchCommand.
                if (string.IsNullOrWhiteSpace(value))
                    Search();
            }
        }

        private ProductBrand selectedBrand;
        public ProductBrand SelectedBrand
        {
            get => selectedBrand;
            set
            {
                selectedBrand = value;
                OnPropertyChanged(nameof(SelectedBrand));

                // A null selection only clears the field; a brand is passed to Caller and the
                // modal starts closing.
                if (selectedBrand != null)
                {
                    Caller.SetBrandValues(selectedBrand);
                    App.Navigation.PopModalAsync();
                }
            }
        }

        /// <summary>
        /// When blank, the next load starts over from the first page; otherwise it holds where the
        /// next page comes from, as returned by the last load.
        /// </summary>
        private string NextPageUrl { get; set; }
        public ObservableCollection<ProductBrand> Brands { get; }

        public ProductBrandsLookupViewModel(IProductBrandsLookupCaller caller)
        {
            Title = Resources.StartupResources.BrandsTitle;
            Caller = caller;

            SearchCommand = new Command(Search);
            CloseCommand = new CloseModalCommand();

            Brands = new ObservableCollection<ProductBrand>();
            GetProductBrands();
        }

        void Search()
        {
            NextPageUrl = "";
            GetProductBrands();
        }

        async void GetProductBrands()
        {
            // A call made while a load is running is dropped, not queued.
            if (IsLoading)
                return;
            try
            {
                IsLoading = true;

                // A fresh query empties the list; a page load keeps what is there and appends to
                // it.
                if (string.IsNullOrWhiteSpace(NextPageUrl))
                    Brands.Clear();
                // A brand with Id 0 counts as the default entry here, so it is added back only
                // when missing, such as after the clear above.
                if (!Brands.Any(x => x.Id == 0))
                    Brands.Add(GetDefaultBrand());

                Tuple<List<ProductBrand>, string> result = await ProductFactory.GetBrands(SearchText, NextPageUrl);
                List<ProductBrand> brandList = new List<ProductBrand>();
                if (result.Item1.Any())
                {
                    result.Item1.ForEach(x => brandList.Add(x));

                    // Sorting covers only this page: entries with Id 0 come first and the rest go
                    // by name, so later pages are appended after earlier ones rather than merged.
                    brandList = brandList.OrderByDescending(x => x.Id == 0).ThenBy(x => x.Name).ToList();

                    brandList.ForEach(x => Brands.Add(x));
                }

                NextPageUrl = result.Item2;
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);                
            }
            finally
            {
                // Reset on success and on failure, so a failed load does not block the next one.
                IsLoading = false;
                IsRefreshing = false;
            }
        }

        public void GoToNextPage()
        {
            if (!string.IsNullOrWhiteSpace(NextPageUrl))
                GetProductBrands();
        }

        public static ProductBrand GetDefaultBrand()
        {
            return new ProductBrand
            {
                Name = "Todas las marcas"
            };
        }
    }
}
