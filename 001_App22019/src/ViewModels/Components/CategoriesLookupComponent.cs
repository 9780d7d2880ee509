/*
 * Shows the chosen product category as a field. It starts on the default category, and
 * LookupCommand opens the category lookup modal. SetCategoryValues puts the category's name in
 * Subtitle and its id, as text, in Value.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using App2_2019.ViewModels.LookupModals;
using App2_2019.Views.LookupModals;
using System.Linq;
using App2_2019.Resources;
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.ViewModels.Components
{
    public class CategoriesLookupComponent : PagePropertyBaseComponent, INotifyPropertyChanged, IProductCategoriesLookupCaller
    {
        public CategoriesLookupComponent()
        {
            Title = StartupResources.CategoriesTitle;
            LookupCommand = new Command(GoToCategoriesLookup);
            SetCategoryValues(ProductCategoriesLookupViewModel.GetDefaultCategory());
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
        /// A category with id 12 sets Value to "12". Each change to Value raises a property notice
        /// for bindings.
        /// </summary>
        public void SetCategoryValues(Models.ProductCategory productCategory)
        {
            Subtitle = productCategory.Name;
            Value = productCategory.Id.ToString();
        }

        public async void GoToCategoriesLookup()
        {
            // Skips the push when a category lookup page is already on the modal stack, so
            // repeated taps open only one.
            if (!App.Navigation.ModalStack.Any(x => x.GetType() == typeof(ProductCategoriesLookupPage)))
                await App.Navigation.PushModalAsync(new ProductCategoriesLookupPage { BindingContext = new ProductCategoriesLookupViewModel(this) }, true);

        }
    }
}
