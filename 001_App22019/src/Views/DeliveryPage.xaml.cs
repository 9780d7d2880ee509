using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.ViewModels;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryPage : ContentPage
    {
        public DeliveryPage()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, since AddressList exists only once that call
            // has run; every selection change then reaches the view model.
            this.AddressList.SelectionChanged += OnSelectedAddress;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is DeliveryPageViewModel viewModel)
            {
                // Runs each time the page appears, so addresses reload on returning to it, and is
                // skipped when no DeliveryPageViewModel is bound.
                viewModel.LoadAddresses();
            }
        }
        public void OnSelectedAddress(Object sender, SelectionChangedEventArgs e)
        {
            ((DeliveryPageViewModel)BindingContext).OnAddressSelected();
        }
    }
}
