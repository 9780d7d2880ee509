/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic of
 * its own.
 */
using App2_2019.Helpers;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views.LookupModals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCategoriesLookupPage : ContentPage
    {
        public ProductCategoriesLookupPage()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
