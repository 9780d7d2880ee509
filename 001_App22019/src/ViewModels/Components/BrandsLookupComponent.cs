/*
 * Shows the chosen product brand as a field. It starts on the default brand, and LookupCommand
 * opens the brand lookup modal. SetBrandValues puts the brand's name in Subtitle and its id, as
 * text, in Value.
 */
using App2_2019.Resources;
using App2_2019.ViewModels.Interfaces;
using App2_2019.ViewModels.LookupModals;
using App2_2019.Views.LookupModals;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using App2_2019.Models;

namespace App2_2019.ViewModels.Components
{
    public class BrandsLookupComponent : PagePropertyBaseComponent, INotifyPropertyChanged, IProductBrandsLookupCaller
    {
        public BrandsLookupComponent()
        {
            Title = StartupResources.BrandsTitle;
            LookupCommand = new Command(GoToBrandsLookup);
            SetBrandValues(ProductBrandsLookupViewModel.GetDefaultBrand());
        }
        public Command LookupCommand { get; set; }
        private string propertyValue;
        public string Value
        {
            get => propertyValue;
            set
            {
                propertyValue = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        /// <summary>
        /// Value holds the id in string form, so a brand with id 7 gives "7". Setting Value raises
        /// a property change for bindings.
        /// </summary>
        public async void SetBrandValues(App2_2019.Models.ProductBrand brand)
        {
            Subtitle = brand.Name;
            Value = brand.Id.ToString();
        }

        public async void GoToBrandsLookup()
        {
            // Pushes only when no brand lookup page is already on the modal stack, so repeated
            // taps open one page.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ProductBrandsLookupPage)))
                await App.Navigation.PushModalAsync(new ProductBrandsLookupPage { BindingContext = new ProductBrandsLookupViewModel(this) }, true);
        }
    }
}
