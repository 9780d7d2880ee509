// DTO: the tracking state of an order: status steps, driver position and branch.
using System;

namespace App2_2019.Models
{
    public class OrderTimeline
    {
        /// <summary>
        /// StatusCount and StatusPosition are plain ints; nothing here keeps the position within
        /// the count.
        /// </summary>
        public int StatusCount { get; set; }
        public int StatusPosition { get; set; }
        public bool IsOnTheWay { get; set; }
        public string TrackingLink { get; set; }
        /// <summary>
        /// Driver and branch coordinates are doubles, unlike the decimal Branch.Latitude and
        /// Longitude.
        /// </summary>
        public double DriverLatitude { get; set; }
        public double DriverLongitude { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// StatusDate is nullable, so a status can arrive without a date; StatusElapsedTime and
        /// PickupTime arrive as ready-made text.
        /// </summary>
        public DateTime? StatusDate { get; set; }
        public string StatusElapsedTime { get; set; }
        public double BranchGpsLatitude { get; set; }
        public double BranchGpsLongitude { get; set; }
        public string BranchName { get; set; }
        public string BranchAddress { get; set; }
        public string PickupTime { get; set; }
        public string ShippingAddress1 { get; set; }
        public string ShippingAddress2 { get; set; }
        public string DisplayableStateCity { get; set; }
    }
}
