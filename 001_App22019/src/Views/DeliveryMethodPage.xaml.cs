/*
 * Shows the view model's delivery pages in a carousel and, on the first appearance only, moves it
 * to the preselected index or sets the view model's current page to the first page.
 */
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryMethodPage : ContentPage {
        /// <summary>
        /// Cleared after the first OnAppearing, so later appearances leave the carousel where it
        /// is.
        /// </summary>
        private bool IsFirstAppearing;

        public int? SelectedDeliveryMethod { get; set; }

        public DeliveryMethodPage(DeliveryMethodViewModel viewModel, int? selectedDeliveryMethod = null) {
            InitializeComponent();
            if (selectedDeliveryMethod.HasValue) {
                SelectedDeliveryMethod = selectedDeliveryMethod;
            }
            BindingContext = viewModel;
            IsFirstAppearing = true;
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            var viewModel = (DeliveryMethodViewModel)BindingContext;
            if (IsFirstAppearing) {
                if (SelectedDeliveryMethod.HasValue) {
                    // The value is used both as an index into Pages and as the carousel position;
                    // 2 selects Pages[2] and centres position 2 without animation.
                    carousel.CurrentItem = viewModel.Pages[SelectedDeliveryMethod.Value];
                    carousel.ScrollTo(SelectedDeliveryMethod.Value, -1, ScrollToPosition.Center, false);
                } else {
                    viewModel.CurrentPage = viewModel.Pages[0];
                }
                IsFirstAppearing = false;
            }
        }
    }
}
