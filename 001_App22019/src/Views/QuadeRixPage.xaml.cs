// Code-behind of the loyalty page: creates the QuadeRixViewModel and loads the balance once.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuadeRixPage : ContentPage
    {
        public QuadeRixPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the first appearance loads the balance; returning from the benefits or invoice
            // page keeps it.
            if (BindingContext == null)
            {
                BindingContext = new QuadeRixViewModel();
                ((QuadeRixViewModel)BindingContext).GetQuadeRixInfo();
            }
        }
    }
}
