// Tracking of a pickup order: the delivery timeline plus the way to the branch and the curbside arrival.
using App2_2019.Models;
using App2_2019.ViewModels.Components.Commands;
using Xamarin.Forms;

namespace App2_2019.ViewModels
{
    /// <summary>
    /// Adds two things to the order timeline: a map route to the pickup branch and the curbside
    /// parking pickup flow.
    /// </summary>
    public class PickupTimelineViewModel : DeliveryTimelinePageViewModel
    {
        #region encapsulation
        public Color CollectionItemSubtitle => Color.Gray;
        /// <summary>
        /// Read from the order kept by ParkingPickupCommand each time it is bound; this property
        /// raises no change notice of its own.
        /// </summary>
        public bool ParkingPickupAvailable => ParkingPickupCommand.OrderDetail.ParkingPickupAvailable;
        #endregion

        #region commands
        public MapNavigationCommand GoToBranchCommand { get; }
        public ParkingPickupCommand ParkingPickupCommand { get; }
        #endregion

        public PickupTimelineViewModel(OrderDetail order) : base(order)
        {
            // The branch coordinates are cast to decimal to fit BranchViewModel. Only the name and
            // position are filled in, which is what the map route needs.
            GoToBranchCommand = new MapNavigationCommand(new BranchViewModel
            {
                Name = order.TimeLineInfo.BranchName,
                Latitude = (decimal)order.TimeLineInfo.BranchGpsLatitude,
                Longitude = (decimal)order.TimeLineInfo.BranchGpsLongitude
            });
            ParkingPickupCommand = new ParkingPickupCommand(order);
        }
    }
}
