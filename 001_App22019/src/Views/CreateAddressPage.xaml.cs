/*
 * Code-behind for an address form where focusing the state, neighborhood or city field runs the
 * matching lookup command on the bound AddressViewModel and then drops focus from that field.
 */
namespace App2_2019.Views {
    using Xamarin.Forms;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CreateAddressPage : ContentPage {
        public CreateAddressPage() {
            this.InitializeComponent();
        }

        private void Entry_Focused(object sender, FocusEventArgs e) {
            ((App2_2019.ViewModels.AddressViewModel)(BindingContext)).StatesLookupCommand.Execute(null);
			// Focus is removed right after the command runs, so the entry is not left open for
			// typing.
			StateName.Unfocus();
		}
        
        private void NeighborhoodName_Focused(object sender, FocusEventArgs e) {
            ((App2_2019.ViewModels.AddressViewModel)(BindingContext)).NeighborhoodsLookupCommand.Execute(null);
            NeighborhoodName.Unfocus();
        }
        
        private void CityName_Focused(object sender, FocusEventArgs e) {
            // The cast throws if BindingContext is not an AddressViewModel.
            var viewModel = ((App2_2019.ViewModels.AddressViewModel)(BindingContext));
            // The city lookup receives the current StateId, so it depends on the state chosen
            // beforehand, while the other two lookups pass null.
            viewModel.CitiesLookupCommand.Execute(viewModel.StateId);
            CityName.Unfocus();
        }
    }
}
