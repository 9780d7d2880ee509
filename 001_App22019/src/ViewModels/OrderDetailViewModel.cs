/*
 * Shows one past order and offers one of two actions. It can reorder the order's items into the
 * cart, or, for a processed pickup order, announce arrival at the parking lot through
 * ParkingPickupCommand, which receives this view model. GetOrderFromData builds an instance from
 * an OrderDetail model, copying its fields and items. HasDiscount, ParkingPickupAvailable and
 * DeliveryMethod are recomputed from those fields on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App2_2019.Models;
using App2_2019.Resources;
using App2_2019.Services;
using App2_2019.ViewModels.Components.Commands;
using App2_2019.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace App2_2019.ViewModels
{
    public class OrderDetailViewModel : BaseViewModel
    {
        public string OrderId { get; set; }

        public DateTime Date { get; set; }

        public double Itbis { get; set; }

        public double Subtotal { get; set; }

        public double Discounts { get; set; }
        /// <summary>
        /// Only a positive discount counts; zero or a negative value hides the discount.
        /// </summary>
        public bool HasDiscount
        {
            get
            {
                if (Discounts > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public double Total { get; set; }

        public string BranchId { get; set; }

        public string BranchName { get; set; }

        public string Status { get; set; }

        public bool IsDelivery { get; set; }

        public bool IsParkingPickup { get; set; }

        public bool ParkingPickupAvailable
        {
            get
            {
                // True only for a non-delivery parking-pickup order whose status, trimmed and
                // lower-cased, is "procesada"; " Procesada " qualifies. Status must not be null
                // here.
                return !IsDelivery && IsParkingPickup && Status.Trim().ToLower() == "procesada";
            }
        }

        public bool ReorderAvailable
        {
            // Reorder is offered exactly when parking pickup is not, so only one of the two
            // actions is available at a time.
            get
            {
                return !ParkingPickupAvailable;
            }
        }

        public decimal AlreTiaPoints { get; set; }

        /// <summary>
        /// Any non-delivery order reads as PickUp, parking pickup included.
        /// </summary>
        public string DeliveryMethod
        {
            get
            {
                if (IsDelivery)
                {
                    return "Delivery";
                }
                else
                {
                    return "PickUp";
                }
            }
        }

        public string AuthorizationCode { get; set; }

        public string PickupNotes { get; set; }

        public string PickupVehicle { get; set; }

        public bool CustomerArrived { get; set; }

        public ObservableCollection<OrderItem> OrderItems { get; set; }

        public Command ReorderCommand { get; }

        public ParkingPickupCommand ParkingPickupCommand { get; }

        /// <summary>
        /// Guards ReorderItems against a second run starting while an earlier one is still awaiting
        /// product lookups.
        /// </summary>
        bool IsAdded { get; set; }

        public OrderDetailViewModel()
        {
            Title = StartupResources.OrderDetailPageTitle;
            ReorderCommand = new Command(ReorderItems);
            ParkingPickupCommand = new ParkingPickupCommand(this);
        }

        private async void ReorderItems()
        {
            // An order with no items does nothing; OrderItems must be set, as GetOrderFromData
            // does.
            if (OrderItems.Any())
            {
                if (IsAdded)
                {
                    return;
                }

                IsAdded = true;
                try
                {
                    foreach (var item in OrderItems)
                    {
                        // Each item is looked up again, so the cart entry takes the product's
                        // current name, prices, tax rate and image; a null price becomes 0.
                        var itemInfo = await ProductFactory.GetItemById(item.Id);

                        var cartItem = new CartItem();
                        cartItem.ItemId = itemInfo.ProductId;
                        cartItem.Description = itemInfo.Nombre;
                        cartItem.MsrpPrice = itemInfo.RetailPrice.GetValueOrDefault();
                        cartItem.Name = itemInfo.Nombre;
                        cartItem.Quantity = item.Units;
                        cartItem.SalePrice = itemInfo.Price.GetValueOrDefault();
                        cartItem.Tax = (decimal)itemInfo.TaxRate;
                        cartItem.ImageUrl = GetImageLink(itemInfo.ThumbnailImage);
                        // OrderId must parse as an integer, else the catch gets a FormatException.
                        var orderInfo = new OriginatingOrderInfo { OrderId = Int32.Parse(OrderId), Quantity = item.Units };
                        AppCart.AddItemToCart(cartItem, false, orderInfo);
                    }

                    bool goToCart = await App.DisplayAlert("Listo", "Los artículos han sido añadidos al Carrito correctamente.", "Ir al Carrito", "Permanecer Aquí");
                    if (goToCart)
                    {
                        await App.Navigation.PushAsync(new CartPage(), true);
                        // Each of these three checks removes the page just below the cart while
                        // more than two pages remain, keeping the root; a stack of Root, Orders,
                        // Detail, Cart loses Detail, then Orders, and stops at Root, Cart.
                        if (App.Navigation.NavigationStack.Count > 2)
                        {
                            App.Navigation.RemovePage(App.Navigation.NavigationStack[App.Navigation.NavigationStack.Count - 2]);
                        }

                        if (App.Navigation.NavigationStack.Count > 2)
                        {
                            App.Navigation.RemovePage(App.Navigation.NavigationStack[App.Navigation.NavigationStack.Count - 2]);
                        }

                        if (App.Navigation.NavigationStack.Count > 2)
                        {
                            App.Navigation.RemovePage(App.Navigation.NavigationStack[App.Navigation.NavigationStack.Count - 2]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    await App.HandleConnectionException(ex);
                }
                // Reset after the catch as well, so a failed reorder does not block later
                // attempts.
                IsAdded = false;
            }
        }

        /// <summary>
        /// Totals, discounts and pickup fields are copied as they are; a null or empty Detail still
        /// gets an empty OrderItems collection, so ReorderItems can call Any on it.
        /// </summary>
        public static OrderDetailViewModel GetOrderFromData(OrderDetail order)
        {
            var result = new OrderDetailViewModel
            {
                Date = order.Date,
                IsDelivery = order.IsDelivery,
                Discounts = order.Discounts,
                OrderId = order.OrderId,
                Itbis = order.Itbis,
                Status = order.Status,
                BranchName = order.Sucursal,
                BranchId = order.SucursalId,
                Total = order.Total,
                AlreTiaPoints = order.AlreTiaPoints,
                Subtotal = order.Subtotal,
                AuthorizationCode = order.AuthorizationCode,
                PickupNotes = order.PickupNotes,
                CustomerArrived = order.CustomerArrived,
                PickupVehicle = order.PickupVehicle,
                IsParkingPickup = order.IsParkingPickup
            };
            result.OrderItems = new ObservableCollection<OrderItem>();
            if (order.Detail != null && order.Detail.Any())
            {
                order.Detail.ForEach(x => result.OrderItems.Add(x));
            }
            return result;
        }
    }
}
