/*
 * Shows a store page whose binding context is a FeaturedItemListComponent built from the
 * constructor's parameters, refreshing its cart count each time the page appears, and issues
 * cancellation tokens where each new request cancels the previous one.
 */
using System.Threading;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.Controls;
using App2_2019.Models;
using App2_2019.ViewModels.Components;
using App2_2019.ViewModels.Interfaces;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePage : ContentPage, ICancellationTokenSource
    {
        private CancellationTokenSource TokenSource;

        private ICollection<MenuOptionParameter> Parameters;

		public StorePage (ICollection<MenuOptionParameter> parameters)
		{
            this.InitializeComponent ();

            this.Parameters = parameters;

            this.TokenSource = new CancellationTokenSource();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Built only on first appearance, so later appearances reuse the same component.
            if (this.BindingContext is null)
                this.BindingContext = new FeaturedItemListComponent(this.Parameters);

            (this.BindingContext as FeaturedItemListComponent).GetCartCount();
        }

        public CancellationToken GetCancellationToken()
        {
            // Cancelling first tells any work holding the previous token to stop, so only the
            // newest token stays live.
            this.TokenSource.Cancel();
            this.TokenSource.Dispose();

            this.TokenSource = new CancellationTokenSource();

            return this.TokenSource.Token;
        }
    }
}
