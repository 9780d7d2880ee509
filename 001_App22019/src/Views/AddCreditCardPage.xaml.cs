/*
 * Code-behind for a Xamarin.Forms page that shows a title-only navbar, runs the view model's
 * new-features command whenever the page appears, and enables the card entries on picker changes.
 */
using System;
using App2_2019.Controls;
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCreditCardPage : ContentPage
    {
        public AddCreditCardPage()
        {
            InitializeComponent();

            NavigationPage.SetTitleView(this, new NavbarComponentView() {
                BindingContext = new OnlyTitleNavbarComponent("Agregar Tarjeta")
            });
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // The cast assumes the binding context is a CreditCardViewModel; any other type throws
            // here.
            if (this.BindingContext != null) {
                var viewModel = (CreditCardViewModel)this.BindingContext;
                viewModel.ShowNewFeaturesCommand.Execute(null);
            }
        }

        void CustomPicker_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (this.BindingContext != null) {
                var viewModel = (CreditCardViewModel)this.BindingContext;
                // Each selection change enables both entries and empties the stored card number,
                // so earlier input is discarded.
                cardNumberEntry.IsEnabled = true;
                cardCvvEntry.IsEnabled = true;
                viewModel.CardNumber = string.Empty;
            }
        }
    }
}
