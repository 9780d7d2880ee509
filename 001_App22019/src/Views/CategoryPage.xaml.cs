// Code-behind of the category page; the caller sets the CategoryItemGridComponent as BindingContext.
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryPage : ContentPage
    {
        public CategoryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cart badge is refreshed on every return to the page.
            if (BindingContext is CategoryItemGridComponent component)
            {
                component.GetCartCount();
            }
        }
    }
}
