/*
 * Xamarin.Forms page whose code-behind only runs the compiled XAML loader in its constructor, so
 * its layout comes from the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Views.Components;
using App2_2019.Controls;


using App2_2019.Services;
using App2_2019.Models;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsFilterPage : ContentPage
    {
        public ProductsFilterPage()
        {
            InitializeComponent();
        }
    }
}
