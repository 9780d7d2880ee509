/*
 * Shows an order's delivery progress as a row of numbered steps and offers tracking while the
 * order is on the way. The constructor takes the order, GetTimelineSteps builds the steps from its
 * TimeLineInfo, and GetOrderUpdate refetches the order by id and updates those steps in place. A
 * step is marked done when its position is at or below StatusPosition. OrderOnGoing mirrors
 * IsOnTheWay and decides whether TrackOrderCommand can run.
 */
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    public class DeliveryTimelinePageViewModel : BaseViewModel
    {
        #region properties
        private OrderDetail order;
        private ObservableCollection<TimelineStepItem> timelineSteps;
        private bool isLoading;
        private OrderTimeline timeline;
        private bool orderOnGoing;
        #endregion

        #region encapsulation
        public OrderDetail Order
        {
            get => order;
            set
            {
                order = value;
                OnPropertyChanged(nameof(Order));
            }
        }
        public ObservableCollection<TimelineStepItem> TimelineSteps
        {
            get => timelineSteps;
            set
            {
                timelineSteps = value;
                OnPropertyChanged(nameof(TimelineSteps));
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            internal set
            {
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public OrderTimeline Timeline
        {
            get => timeline;
            set
            {
                timeline = value;
                OnPropertyChanged(nameof(Timeline));
            }
        }
        #endregion

        #region commands
        public bool OrderOnGoing
        {
            get => orderOnGoing;
            set
            {
                orderOnGoing = value;
                OnPropertyChanged(nameof(OrderOnGoing));
                // The command's can-execute check reads OrderOnGoing, so the refresh here keeps
                // the tracking button's enabled state in step with it.
                TrackOrderCommand.ChangeCanExecute();
            }
        }

        public Command TrackOrderCommand { get; }
        #endregion
        #region commands implementation

        /// <summary>
        /// Opens the order's tracking link in a web page, with an anonymous object holding the
        /// title and URL as its binding context. Nothing is pushed if a WebContainerPage is already
        /// on the stack.
        /// </summary>
        private async void TrackOrder()
        {
            var parameters = new { Title = "Tracking de Orden", SourceUrl = this.Order.TimeLineInfo.TrackingLink };
            if (!App.Navigation.NavigationStack.Any(x => x.GetType() == typeof(WebContainerPage)))
                await App.Navigation.PushAsync(new WebContainerPage
                {
                    BindingContext = parameters
                });
        }

        #endregion

        public DeliveryTimelinePageViewModel(OrderDetail order)
        {
            Order = order;
            Title = StartupResources.DeliveryTimelinePageTitle;
            // TrackOrder can run only while OrderOnGoing is true, which is false until a timeline
            // has been read.
            TrackOrderCommand = new Command(TrackOrder, () => OrderOnGoing);
            TimelineSteps = new ObservableCollection<TimelineStepItem>();
        }

        /// <summary>
        /// Appends to TimelineSteps without clearing it, so a second call adds a second set of
        /// steps. For example, StatusCount 4 with StatusPosition 2 gives steps 1 to 4, with steps 1
        /// and 2 marked done.
        /// </summary>
        public void GetTimelineSteps()
        {
            if (Order != null && Order.TimeLineInfo != null)
            {
                for (int step = 1; step <= Order.TimeLineInfo.StatusCount; step++)
                    TimelineSteps.Add(new TimelineStepItem { Position = step, Status = step <= Order.TimeLineInfo.StatusPosition });
                OrderOnGoing = Order.TimeLineInfo.IsOnTheWay;
            }
        }

        /// <summary>
        /// When the fetch returns null or has no timeline, the current Order and steps are kept.
        /// Steps beyond a smaller new StatusCount are left in place, and errors go to the
        /// connection handler.
        /// </summary>
        public async Task GetOrderUpdate(int orderId)
        {
            try
            {
                var order = await ShoppingFactory.GetOrderById(orderId);
                if (order != null && order.TimeLineInfo != null)
                {
                    Order = order;
                    
                    // Updates the existing steps in place and adds the steps not built yet.
                    for (int step = 1; step <= Order.TimeLineInfo.StatusCount; step++)
                        if (step <= TimelineSteps.Count)
                            TimelineSteps[step - 1].Status = step <= Order.TimeLineInfo.StatusPosition;
                        else
                            TimelineSteps.Add(new TimelineStepItem { Position = step, Status = step <= Order.TimeLineInfo.StatusPosition });

                    OrderOnGoing = Order.TimeLineInfo.IsOnTheWay;
                }
            }
            catch (Exception ex)
            {
                await App.HandleConnectionException(ex);
            }
        }
    }
}
