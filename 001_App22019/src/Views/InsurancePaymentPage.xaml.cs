/*
 * Page code-behind that builds its XAML layout and asks its bound view model to load insurances
 * every time the page appears.
 */
namespace App2_2019.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InsurancePaymentPage : global::Xamarin.Forms.ContentPage {
        public InsurancePaymentPage() {
            this.InitializeComponent();
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            // A direct cast throws if BindingContext holds another type, while a null context just
            // skips the load.
            var viewModel = (App2_2019.ViewModels.InsurancePaymentViewModel)this.BindingContext;
            viewModel?.LoadInsurances();
        }
    }
}
