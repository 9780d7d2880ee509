/*
 * Shows a pickup order's timeline beside a map pinned at its branch. The constructor binds a view
 * model and centres the map on the branch; each appearance reloads the timeline steps and resizes
 * the item list.
 */
using System.Linq;
using App2_2019.Models;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickupTimelinePage : ContentPage {
        public PickupTimelinePage(OrderDetail order) {
            InitializeComponent();
            BindingContext = new PickupTimelineViewModel(order);
            var position = new Position((double)order.TimeLineInfo.BranchGpsLatitude, (double)order.TimeLineInfo.BranchGpsLongitude);
            var pin = new Pin {
                Type = PinType.Place,
                Label = order.TimeLineInfo.BranchName,
                Address = order.TimeLineInfo.BranchAddress,
                Position = position
            };
            // Zooms to a 100 m radius around the branch pin.
            branchMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMeters(100)));
            branchMap.Pins.Add(pin);
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            // BindingContext must still be the view model set in the constructor, or this is null.
            var viewModel = BindingContext as PickupTimelineViewModel;
            viewModel.GetTimelineSteps();
            // Each detail item is given 80 units of height, so 3 items request 240.
            itemsCollection.HeightRequest = viewModel.Order.Detail.Count() * 80;
        }
    }
}
