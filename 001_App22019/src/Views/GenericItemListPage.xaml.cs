/*
 * Xamarin.Forms page that builds its view model from the "Title" and "ListName" menu parameters,
 * refreshes the cart count each time it appears, and asks the view model for more items when the
 * collection view nears its end.
 */
using App2_2019.Models;
using App2_2019.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericItemListPage : ContentPage
    {
        public GenericItemListPage()
        {
            InitializeComponent();
        }

        public GenericItemListPage(ICollection<MenuOptionParameter> parameters) : this()
        {
            // First throws if no parameter has the key, so both "Title" and "ListName" entries are
            // required.
            string title = parameters.First(x => x.Key == "Title").Value.ToString();
            string endpoint = parameters.First(x => x.Key == "ListName").Value.ToString();
            BindingContext = new GenericItemListViewModel(title, endpoint);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The exact type comparison means a view model subclass would skip the cart refresh.
            if (BindingContext != null && BindingContext.GetType() == typeof(GenericItemListViewModel))
            {
                ((GenericItemListViewModel)BindingContext).GetCartCount();
            }
        }

        private void CollectionView_RemainingItemsThresholdReached(object sender, EventArgs e)
        {
            // Only null is checked here, so any other context type would fail the cast.
            if (BindingContext != null)
            {
                ((GenericItemListViewModel)BindingContext).OnItemAppearing();
            }
        }
    }
}
