/*
 * Shows an order's delivery timeline and, while the order is ongoing, a map pin for the driver
 * that is refreshed on a repeating timer. The constructor builds the view model, loads the
 * timeline steps and, for an ongoing order, shows the map, places the pin and starts the timer.
 * Each tick fetches an order update and moves the pin. The timer stops when the page leaves view
 * and restarts when it returns.
 */
using App2_2019.Models;
using App2_2019.ViewModels;
using System;
using System.Linq;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace App2_2019.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryTimelinePage : ContentPage
    {
        /// <summary>
        /// Stays null unless the order was ongoing at construction, which is why the appearing and
        /// disappearing handlers use ?.
        /// </summary>
        public Timer OrderUpdateTimer { get; set; }

        public DeliveryTimelinePage(OrderDetail order)
        {
            InitializeComponent();
            var viewModel = new DeliveryTimelinePageViewModel(order);
            BindingContext = viewModel;
            viewModel.GetTimelineSteps();

            if (viewModel.OrderOnGoing)
            {
                driverMap.IsVisible = true;
                MoveDriver(viewModel);
                SetTimer(viewModel.Order.TrackingRefreshTime);
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The refresh stopped when the page went out of view starts again.
                OrderUpdateTimer?.Start();
                var viewModel = (DeliveryTimelinePageViewModel)BindingContext;
                // Sizes the list at 80 units per detail item, so 3 items give 240.
                itemsCollection.HeightRequest = viewModel.Order.Detail.Count() * 80;
            }
            catch (Exception ex)
            {
                App.HandleConnectionException(ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            OrderUpdateTimer?.Stop();
        }

        public void SetTimer(int timerTick)
        {
            // timerTick is in seconds and the timer takes milliseconds, so 30 becomes 30000. A
            // zero tick makes the timer constructor throw.
            OrderUpdateTimer = new System.Timers.Timer(timerTick * 1000);
            // Elapsed is raised on a thread-pool thread; the refresh changes what the page binds to,
            // so it runs on the main thread.
            OrderUpdateTimer.Elapsed += (s, e) => Device.BeginInvokeOnMainThread(() => OnTimedEvent(s, e));
            OrderUpdateTimer.AutoReset = true;
            OrderUpdateTimer.Enabled = true;
        }

        public async void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                var viewModel = (DeliveryTimelinePageViewModel)BindingContext;
                // OrderId is a string, so a non-numeric id throws here and goes to the connection
                // handler below.
                await viewModel.GetOrderUpdate(Int32.Parse(viewModel.Order.OrderId));
                MoveDriver(viewModel);
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }

        public void MoveDriver(DeliveryTimelinePageViewModel viewModel)
        {
            // Runs on the main thread because it changes map pins, whether it is called from the
            // constructor or from a timer tick.
            Device.BeginInvokeOnMainThread(() => {
                var position = new Position(viewModel.Order.TimeLineInfo.DriverLatitude, viewModel.Order.TimeLineInfo.DriverLongitude);

                Pin pin = new Pin
                {
                    Type = PinType.Place,
                    Label = viewModel.Order.TimeLineInfo.Status,
                    Address = $"{viewModel.Order.TimeLineInfo.StatusDate.GetValueOrDefault():hh:mm tt}",
                    Position = position
                };

                // Clearing first keeps exactly one driver pin on the map.
                driverMap.Pins.Clear();
                driverMap.Pins.Add(pin);
                driverMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMeters(100)));
            });
        }
    }
}
