/*
 * Sends analytics events for the shop flow through a platform analytics service resolved once from
 * Xamarin's DependencyService. Each public method builds a fresh string dictionary and stores it
 * in the shared static Parameters property. Where there are cart or order lines, it maps them into
 * FirebaseItem objects that carry only a name. It then passes the data to LogEvent under a fixed
 * event name. Every call to the service is null-conditional, so with no registered implementation
 * the methods build their data and log nothing.
 */
using App2_2019.Models;
using App2_2019.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;

namespace App2_2019.Services
{
    public class FirebaseService
    {
        /// <summary>
        /// Resolved once, when the class is first used; if DependencyService has no implementation
        /// it is null, and every later log call is skipped.
        /// </summary>
        private static IFirebaseAnalyticsService service = DependencyService.Get<IFirebaseAnalyticsService>();

        /// <summary>
        /// Overwritten by each Log method before its event is sent, so it only ever holds the most
        /// recent event's parameters.
        /// </summary>
        public static Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Sent as the "currency" parameter by most events; setting it to null makes them send an
        /// empty string instead.
        /// </summary>
        public static string Currency = "DOP";


        public static void LogPaymentInfo()
        {
            // payment_type and value are fixed here. string.Format of the enum gives its member
            // name, e.g. "CreditCard", and value is always "2".
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" },
                {"payment_type", string.Format("{0}",PaymentMethodType.CreditCard )},
                {"value", string.Format("{0}",2)}
            };

            service?.LogEvent("add_payment_info", Parameters);
        }



        public static void LogShippingInfo()
        {
            // shipping_tier is always the Delivery member name, and value is always "0".
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" },
                {"shipping_tier", string.Format("{0}",DeliveryMethodType.Delivery)},
                {"value", string.Format("{0}",0)}
            };

            service?.LogEvent("add_shipping_info", Parameters);
        }

        public static void LogViewCartEvent(List<CartItemViewModel> items)
        {
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" }
            };

            List<FirebaseItem> firebaseItems = new List<FirebaseItem>();

            // items must not be null, or the foreach throws. An empty list still logs view_cart,
            // with no items. Only Description is copied, so no price or quantity is sent.
            foreach (var item in items)
            {
                firebaseItems.Add(new FirebaseItem
                {
                    ItemName = item.Description
                });
            }

            service?.LogEvent("view_cart", Parameters, firebaseItems);
        }

        public static void LogCartItemAdded(List<CartItem> items)
        {
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" }
            };

            List<FirebaseItem> firebaseItems = new List<FirebaseItem>();

            // Same mapping as LogViewCartEvent: one FirebaseItem per CartItem, named from
            // Description.
            foreach (var item in items)
            {
                firebaseItems.Add(new FirebaseItem
                {
                    ItemName = item.Description
                });
            }

            service?.LogEvent("add_to_cart", Parameters, firebaseItems);
        }


        public static void LogCartItemRemoved(List<CartItem> items)
        {
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" }
            };

            List<FirebaseItem> firebaseItems = new List<FirebaseItem>();

            foreach (var item in items)
            {
                firebaseItems.Add(new FirebaseItem
                {
                    ItemName = item.Description
                });
            }

            service?.LogEvent("remove_from_cart", Parameters, firebaseItems);
        }


        /// <summary>
        /// Logs under the event name "select_item" with an "item_list_name" parameter; item
        /// must not be null.
        /// </summary>
        public static void LogListItemSelected(Item item)
        {
            Parameters = new Dictionary<string, string>
            {
                {"item_list_name", item.Name ?? "" }
            };

            service?.LogEvent("select_item", Parameters);
        }

        /// <summary>
        /// Forwards the id to the platform service; does nothing when no service is registered.
        /// </summary>
        internal static void SetUserId(string userId)
        {
            service?.SetUserId(userId);
        }

        public static void LogCheckoutBegin(List<CartItem> items)
        {
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" }
            };

            List<FirebaseItem> firebaseItems = new List<FirebaseItem>();

            foreach (var item in items)
            {
                firebaseItems.Add(new FirebaseItem
                {
                    ItemName = item.Description
                });
            }

            service?.LogEvent("begin_checkout", Parameters, firebaseItems);
        }

        /// <summary>
        /// The "payment_type" parameter carries the payment method number; item names come from
        /// OrderItem.Name rather than Description.
        /// </summary>
        public static void LogPurchase(List<OrderItem> items, int paymentMethod, decimal tax, decimal value)
        {
            // tax and value go through string.Format, which uses the current culture, so 12.5 can
            // be sent as "12,5" under a comma-decimal culture.
            Parameters = new Dictionary<string, string>
            {
                {"currency", Currency ?? "" },
                {"payment_type", string.Format("{0}",paymentMethod)},
                {"tax", string.Format("{0}",tax)},
                {"value", string.Format("{0}",value)}

            };

            List<FirebaseItem> firebaseItems = new List<FirebaseItem>();

            foreach (var item in items)
            {
                firebaseItems.Add(new FirebaseItem
                {
                    ItemName = item.Name
                });
            }


            service?.LogEvent("purchase", Parameters, firebaseItems);
        }
    }
}
