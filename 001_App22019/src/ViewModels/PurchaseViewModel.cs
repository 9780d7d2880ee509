/*
 * Carries one purchase's document number, date, branch, delivery method, status and total as plain
 * settable properties, with no behavior.
 */
using System;
using System.Net.NetworkInformation;

namespace App2_2019.ViewModels
{
    public class PurchaseViewModel
    {
        public PurchaseViewModel()
        {
        }

        public string DocumentNumber { get; set; }
        public DateTime Date { get; set; }
        public string Branch { get; set; }
        public string DeliveryMethod { get; set; }
        public string Status { get; set; }
        public Decimal TotalAmount { get; set; }
    }
}
