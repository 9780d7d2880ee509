/*
 * Page that, on first appearance, binds a new credit card list view model and fills it, and clears
 * each list selection so rows act as taps.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App2_2019.ViewModels;
using App2_2019.Models;
using App2_2019.Helpers;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardListPage : ContentPage
    {
        public CreditCardListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The list refreshes only once, because later appearances find the context already
            // set.
            if (this.BindingContext == null)
            {
                this.BindingContext = new CreditCardListViewModel();
                (this.BindingContext as CreditCardListViewModel).RefreshList();
            }
        }

        /// <summary>
        /// Clearing the selection removes the highlight, so tapping the same row again still counts
        /// as a new selection.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
