// DTO: a store branch.
using System;

namespace App2_2019.Models
{
    public class Branch
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Image { get; set; }
        public string Schedule { get; set; }
        /// <summary>
        /// Coordinates are decimals here, while Distance is a double.
        /// </summary>
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public bool IsAvailable { get; set; }
        public bool IsWorkingToday { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsDefaultBranch { get; set; }
        public string NotAvailableMessage { get; set; }
        public double Distance { get; set; }
        /// <summary>
        /// PickupStartTime and PickupEndTime are TimeSpan values; together they give the pickup
        /// window.
        /// </summary>
        public TimeSpan PickupStartTime { get; set; }
        public TimeSpan PickupEndTime { get; set; }
    }
}
