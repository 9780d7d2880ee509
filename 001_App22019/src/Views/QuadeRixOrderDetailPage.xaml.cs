/*
 * Xamarin.Forms page that creates its own order-detail view model the first time it appears, asks
 * it for the last order's info, and clears list selections.
 */
using App2_2019.Controls;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuadeRixOrderDetailPage : ContentPage
    {
        public QuadeRixOrderDetailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only when no context was supplied, so a caller's context is kept and reappearing
            // doesn't reload.
            if (BindingContext == null)
            {
                BindingContext = new QuadeRixOrderDetailViewModel();
                (BindingContext as QuadeRixOrderDetailViewModel).GetLastOrderInfo();
            }
        }

        /// <summary>
        /// Clearing the selection re-raises this event with a null item.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
