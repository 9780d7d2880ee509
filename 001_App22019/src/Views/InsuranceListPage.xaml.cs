/*
 * Shows an insurance list page that creates its InsuranceListViewModel and loads the list on first
 * appearance, then clears each list selection right after it is made.
 */
using System;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceListPage : ContentPage
    {
        public InsuranceListPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the first appearance creates the view model and refreshes; later appearances
            // keep the existing model and list.
            if (BindingContext == null)
            {
                BindingContext = new InsuranceListViewModel();
                ((InsuranceListViewModel)BindingContext).RefreshList();
            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clearing the selection lets the same row be tapped again.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Deselect Item
            ((ListView)sender).SelectedItem = null;
        }
    }
}
