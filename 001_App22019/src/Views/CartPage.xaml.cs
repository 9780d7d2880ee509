/*
 * A compiled XAML page that, when first shown, creates its own cart view model as its binding
 * context and asks it for the checkout status.
 */
namespace App2_2019.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CartPage : global::Xamarin.Forms.ContentPage {
        
        public CartPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            // This is skipped when a binding context already exists, so later appearances or a
            // caller-supplied model do not trigger another status request.
            if ((this.BindingContext == null)) {
                this.BindingContext = new App2_2019.ViewModels.CartPageViewModel();
                ((App2_2019.ViewModels.CartPageViewModel)(this.BindingContext)).GetCheckoutStatus();
            }
        }
    }
}
