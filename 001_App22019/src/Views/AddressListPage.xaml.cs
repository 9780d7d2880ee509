// Code-behind of the address list: DeliveryPageViewModel lists the addresses, this page deletes and edits them.
using System.Linq;
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components.Commands.ShippingAddress;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListPage : ContentPage
    {
        public AddressListPage()
        {
            DeleteCommand = new DeleteShippingAddressCommand();
            DeleteCommand.OnShippingAddressDeleted += (o, e) => Reload();
            InitializeComponent();
            BindingContext = new DeliveryPageViewModel();
        }

        public DeleteShippingAddressCommand DeleteCommand { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads once (the view model starts with IsRefreshing set); a saved address reloads
            // through the view model's OnAddressSaved handler.
            ((DeliveryPageViewModel)BindingContext).LoadAddresses();
        }

        private void Reload()
        {
            var viewModel = (DeliveryPageViewModel)BindingContext;
            viewModel.IsRefreshing = true;
            viewModel.LoadAddresses();
        }

        /// <summary>
        /// A tapped address opens the address editor; the selection is cleared so the "+" button
        /// still adds a new address.
        /// </summary>
        private async void OnSelectedAddress(object sender, SelectionChangedEventArgs e)
        {
            var address = e.CurrentSelection.FirstOrDefault() as AddressViewModel;
            if (address != null)
            {
                ((CollectionView)sender).SelectedItem = null;
                await ((DeliveryPageViewModel)BindingContext).GoToAddressPage(address);
            }
        }
    }
}
