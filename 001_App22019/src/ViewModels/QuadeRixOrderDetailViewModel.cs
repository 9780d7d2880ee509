using System;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Services;
using App2_2019.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace App2_2019.ViewModels
{
    public class QuadeRixOrderDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Amounts are doubles, as they arrive
        /// from the invoice result.
        /// </summary>
        string orderId;
        DateTime date;
        double itbis;
        double discounts;
        double total;
        string sucursalId;
        string sucursal;
        string status;
        bool isDelivery;
        bool isLoading;
        ObservableCollection<OrderItem> orderItems;

        /// <summary>
        /// Only sets the title; the data arrives when GetLastOrderInfo is called.
        /// </summary>
        public QuadeRixOrderDetailViewModel()
        {
            Title = Resources.StartupResources.QuadeRixDetailPageTitle;
        }

        public string OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
                OnPropertyChanged("OrderId");
            }
        }
        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
                OnPropertyChanged("Date");
            }
        }
        public double Itbis
        {
            get
            {
                return itbis;
            }
            set
            {
                itbis = value;
                OnPropertyChanged("Itbis");
            }
        }
        public double Discounts
        {
            get
            {
                return discounts;
            }
            set
            {
                discounts = value;
                OnPropertyChanged("Discounts");
            }
        }
        public double Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                OnPropertyChanged("Total");
            }
        }
        public string SucursalId
        {
            get
            {
                return sucursalId;
            }
            set
            {
                sucursalId = value;
                OnPropertyChanged("SucursalId");
            }
        }
        public string Sucursal
        {
            get
            {
                return sucursal;
            }
            set
            {
                sucursal = value;
                OnPropertyChanged("Sucursal");
            }
        }
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }
        public bool IsDelivery
        {
            get
            {
                return isDelivery;
            }
            set
            {
                isDelivery = value;
                OnPropertyChanged("IsDelivery");
            }
        }
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ObservableCollection<OrderItem> OrderItems
        {
            get
            {
                return orderItems;
            }
            set
            {
                orderItems = value;
                OnPropertyChanged("OrderItems");
            }
        }

        /// <summary>
        /// Loads the last invoice through QuadeRixFactory.GetLastInvoiceInfo and copies each field
        /// into its notifying property. It then rebuilds OrderItems from the result's Detail list.
        /// Being async void, it can't be awaited, so callers track progress through IsLoading.
        /// </summary>
        public async void GetLastOrderInfo()
        {
            IsLoading = true;
            try
            {
                var orderDeatil = await QuadeRixFactory.GetLastInvoiceInfo();
                // A null result, or one without an OrderId, leaves every property as it was,
                // including an earlier OrderItems.
                if (orderDeatil != null && orderDeatil.OrderId != null)
                {
                    Date = orderDeatil.Date;
                    IsDelivery = orderDeatil.IsDelivery;
                    Discounts = orderDeatil.Discounts;
                    OrderId = orderDeatil.OrderId;
                    Itbis = orderDeatil.Itbis;
                    Status = orderDeatil.Status;
                    Sucursal = orderDeatil.Sucursal;
                    SucursalId = orderDeatil.SucursalId;
                    Total = orderDeatil.Total;

                    // A new collection is assigned on each load, so a result with no Detail shows
                    // an empty list rather than keeping old items.
                    OrderItems = new ObservableCollection<OrderItem>();
                    if (orderDeatil.Detail != null && orderDeatil.Detail.Any())
                    {
                        // Items are added one at a time, and each Add raises its own
                        // CollectionChanged on the bound list.
                        orderDeatil.Detail.ForEach(x=> {
                            OrderItems.Add(x);
                        });
                    }
                }
            }
            catch(Exception ex)
            {
                // Failures go to the app's connection handler; whatever properties were set before
                // the failure keep their new values.
                await App.HandleConnectionException(ex);
            }
            // Outside the try, so IsLoading is cleared after success or after the handled failure.
            IsLoading = false;
        }
    }
}
