// DTO: a placed order with its totals, lines, pickup data and tracking.
using System;
using System.Collections.Generic;

namespace App2_2019.Models
{
    public class OrderDetail
    {
        public string OrderId { get; set; }
        public DateTime Date { get; set; }
        public bool IsDelivery { get; set; }
        /// <summary>
        /// Order money totals are doubles here, while OrderItem lines use decimal.
        /// </summary>
        public double Itbis { get; set; }
        public double Subtotal { get; set; }
        public double Discounts { get; set; }
        public double Total { get; set; }
        public string Status { get; set; }
        public string Sucursal { get; set; }
        /// <summary>
        /// SucursalId is a string, unlike the int Branch.Id.
        /// </summary>
        public string SucursalId { get; set; }
        public decimal AlreTiaPoints { get; set; }
        public string AuthorizationCode { get; set; }
        public string PickupNotes { get; set; }
        public string PickupVehicle { get; set; }
        public bool CustomerArrived { get; set; }
        public bool IsParkingPickup { get; set; }
        public bool CanTrackOrder { get; set; }
        /// <summary>
        /// Seconds between tracking refreshes.
        /// </summary>
        public int TrackingRefreshTime { get; set; }
        /// <summary>
        /// The lines reuse OrderItem, so each line comes with its own DisplaySalePrice text.
        /// </summary>
        public List<OrderItem> Detail { get; set; }
        /// <summary>
        /// TimeLineInfo is not initialized here and stays null until assigned.
        /// </summary>
        public OrderTimeline TimeLineInfo { get; set; }
    }
}
