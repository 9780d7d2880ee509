/*
 * Code-behind for a lookup page whose CollectionView threshold handler asks the bound
 * ProductBrandsLookupViewModel to load its next page.
 */
using System;
using App2_2019.ViewModels.LookupModals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.LookupModals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductBrandsLookupPage : ContentPage
    {
        public ProductBrandsLookupPage()
        {
            InitializeComponent();
        }
        private void CollectionView_RemainingItemsThresholdReached(object sender, EventArgs e)
        {
            // Does nothing until a binding context is set, and casts whatever is bound to
            // ProductBrandsLookupViewModel.
            if (BindingContext != null)
            {
                ((ProductBrandsLookupViewModel)BindingContext).GoToNextPage();
            }
        }
    }
}
