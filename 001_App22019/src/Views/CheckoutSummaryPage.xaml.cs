/*
 * Page code that builds its view model on first appearance, asks it for the checkout status, and
 * clears list selections at once.
 */
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutSummaryPage : ContentPage
    {
        public CheckoutSummaryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Skipped when a context already exists, so later appearances reuse it without another
            // status call.
            if (BindingContext == null)
            {
                BindingContext = new CheckoutSummaryViewModel();
                ((CheckoutSummaryViewModel) BindingContext).GetCheckoutStatus();
            }
        }

        /// <summary>
        /// Clearing the selection leaves no row highlighted and lets the same row fire again.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
