/*
 * Code-behind for a XAML view that tells its bound FeaturedItemListComponent, through
 * OnItemAppearing, when the collection view scrolls near its last items.
 */
using System;
using App2_2019.ViewModels;
using App2_2019.ViewModels.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeaturedItemListComponentView : ContentView
    {
        public FeaturedItemListComponentView()
        {
            InitializeComponent();
        }

        private void Picker_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void CollectionView_RemainingItemsThresholdReached(object sender, EventArgs e)
        {
            // With no binding context the event is ignored; any context other than
            // FeaturedItemListComponent makes the cast throw.
            if (BindingContext != null)
            {
                ((FeaturedItemListComponent)BindingContext).OnItemAppearing();
            }
        }
    }
}
