/*
 * Builds the page from its compiled XAML, then puts a custom navigation bar view with a fixed
 * title in place of the default title.
 */
using App2_2019.Models;
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthProviderDetailPage : ContentPage
    {
        public HealthProviderDetailPage()
        {
            InitializeComponent();

            // This title view only shows when the page is hosted inside a NavigationPage.
            NavigationPage.SetTitleView(this, new NavbarComponentView
            {
                BindingContext = new OnlyTitleNavbarComponent("Especialistas Medicos")
            });
        }
    }

}
