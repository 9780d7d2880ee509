/*
 * Page that creates its view model once, on first appearance, with the interval whose
 * IntervalValue is 2 preselected, and hands out cancellation tokens where each new request cancels
 * the previous one.
 */
using App2_2019.ViewModels;
using App2_2019.ViewModels.Interfaces;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseHistoryPage : ContentPage, ICancellationTokenSource
    {
        public PurchaseHistoryPage()
        {
            InitializeComponent();
            TokenSource = new CancellationTokenSource();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext == null)
            {
                // The null check makes later appearances reuse this view model instead of building
                // a new one.
                BindingContext = new PurchaseHistoryViewModel(this);

                var vm = (PurchaseHistoryViewModel)BindingContext;
                // First throws if no interval type has IntervalValue 2.
                vm.SelectedIntervalType = vm.IntervalTypes.First(x => x.IntervalValue == 2);
            }
        }

        /// <summary>
        /// Clearing SelectedItem lets the same row be tapped again.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        CancellationTokenSource TokenSource;

        public CancellationToken GetCancellationToken()
        {
            // Cancelling first signals any work still holding the old token to stop, and a new
            // source is needed because a cancelled one stays cancelled.
            TokenSource.Cancel();
            TokenSource.Dispose();
            TokenSource = new CancellationTokenSource();
            return TokenSource.Token;
        }
    }
}
