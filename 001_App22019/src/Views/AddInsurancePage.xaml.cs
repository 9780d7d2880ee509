/*
 * Builds the page from its compiled XAML, then replaces the navigation bar's title area with a
 * view bound to a title-only component labelled "Agregar Seguro".
 */
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddInsurancePage : ContentPage
    {
        public AddInsurancePage()
        {
            InitializeComponent();
            // Setting BindingContext explicitly keeps the title view from inheriting the page's
            // own binding context.
            NavigationPage.SetTitleView(this, new NavbarComponentView
            {
                BindingContext = new OnlyTitleNavbarComponent("Agregar Seguro")
            });
        }
    }
}
