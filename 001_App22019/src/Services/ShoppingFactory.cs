// Shopping calls of the API: cart sync and validation, checkout, orders, tracking and parking pickup.
using App2_2019.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace App2_2019.Services
{
    /// <summary>
    /// All calls but SubmitOrder go through GetWebRequest, which only sends a JSON body;
    /// SubmitOrder builds its own multipart request so the prescription photo can travel as a file
    /// part.
    /// </summary>
    public class ShoppingFactory : BaseFactory
    {
        #region Cart
        internal static async Task UpdateCart(Cart cart)
        {
            // The whole Cart is serialized as the body, and the reply body is ignored.
            await GetWebRequest("api/cart", AppHttpMethod.POST, cart);
        }

        internal static async Task<IEnumerable<ValidatedCartItem>> ValidateCart(IEnumerable<CartItem> cartItems)
        {
            var result = new List<ValidatedCartItem>();
            // The items go out as a JSON array and come back as a list of ValidatedCartItem; a
            // blank reply leaves the list empty.
            var json = await GetWebRequest("api/cart/validate", AppHttpMethod.POST, cartItems);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<ValidatedCartItem>>(json);
            }

            return result;
        }

        internal static async Task<CheckoutStatus> GetCheckoutStatus()
        {
            var json = await GetWebRequest("api/checkout/status", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<CheckoutStatus>(json);
        }
        #endregion

        #region Orders
        /// <summary>
        /// Step 1 checks the delivery address, step 2 the payment.
        /// </summary>
        internal static async Task<ApiResponseMessage> ValidateOrder(int step, Order order)
        {
            // The step number becomes the last path segment, so step 2 posts to
            // api/orders/validate/2.
            var json = await GetWebRequest("api/orders/validate/" + step, AppHttpMethod.POST, order);

            return JsonConvert.DeserializeObject<ApiResponseMessage>(json);
        }

        /// <summary>
        /// Multipart like the insurance forms: the order as JSON and the prescription photo when
        /// the order uses insurance. The body is read whatever the status; Code 401 means signed out.
        /// </summary>
        internal static async Task<ApiResponseMessage> SubmitOrder(Order order)
        {
            // Only these six fields are serialized; the PrescriptionPhoto stream stays out of the
            // JSON and is sent as its own part below.
            var orderJson = JsonConvert.SerializeObject(new
            {
                order.ShoppingCartId,
                order.DeliveryMethod,
                order.Products,
                order.PaymentMethod,
                order.Insurance,
                order.PrescriptionPhotoFileName
            });

            // The JSON part is named "Order" and marked as application/json in UTF-8.
            var formData = new MultipartFormDataContent
            {
                {new StringContent(orderJson, Encoding.UTF8, "application/json"), "Order"}
            };

            // Without a photo the form carries only the Order part.
            if (order.PrescriptionPhoto != null)
            {
                // The stream is wrapped rather than read here, so it must stay open and readable
                // until PostAsync has sent it; the order's file name becomes the part's file name.
                formData.Add(new StreamContent(order.PrescriptionPhoto), "PrescriptionPhoto", order.PrescriptionPhotoFileName);
            }

            using (var httpClient = new HttpClient())
            {
                // The header is added even when Token is empty, whereas GetWebRequest leaves it
                // out when there is no token.
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // BaseApiUrl always ends with '/', so appending api/orders gives a well-formed
                // address.
                var response = await httpClient.PostAsync(new Uri(BaseApiUrl + "api/orders"), formData);

                var responseStream = new StreamReader(await response.Content.ReadAsStreamAsync());

                return JsonConvert.DeserializeObject<ApiResponseMessage>(await responseStream.ReadToEndAsync());
            }
        }

        internal static async Task<List<OrderDetail>> GetInProgressOrders()
        {
            var result = new List<OrderDetail>();
            // An empty or whitespace reply gives an empty list instead of reaching the
            // deserializer.
            var json = await GetWebRequest("api/orders/inprogress", AppHttpMethod.GET);

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<OrderDetail>>(json);
            }

            return result;
        }

        internal static async Task<OrderDetail> GetOrderById(int orderId)
        {
            var json = await GetWebRequest("api/orders/" + orderId, AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<OrderDetail>(json);
        }

        internal static async Task<List<OrderDetail>> GetShoppingHistory(DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
        {
            // The token is checked before the request and again after it; the request itself gets
            // no token, so a cancel during the call only takes effect, as an
            // OperationCanceledException, once the reply has arrived.
            cancellationToken.ThrowIfCancellationRequested();

            var result = new List<OrderDetail>();
            // Only the day part of each bound is sent, as a four-digit year, then month and day,
            // so any time of day is dropped.
            var json = await GetWebRequest($"api/orders?DateFrom={dateFrom:yyyy-MM-dd}&DateTo={dateTo:yyyy-MM-dd}", AppHttpMethod.GET);

            cancellationToken.ThrowIfCancellationRequested();

            if (!string.IsNullOrWhiteSpace(json))
            {
                result = JsonConvert.DeserializeObject<List<OrderDetail>>(json);
            }

            return result;
        }
        #endregion

        #region Parking pickup
        internal static async Task<List<ParkingPickupVehicle>> GetVehicles()
        {
            var json = await GetWebRequest("api/vehicles", AppHttpMethod.GET);

            return JsonConvert.DeserializeObject<List<ParkingPickupVehicle>>(json);
        }

        /// <summary>
        /// Tells the branch the customer is waiting in the parking lot; returns the pickup
        /// authorization code.
        /// </summary>
        internal static async Task<string> OnParking(string orderId, ParkingPickupVehicle vehicle, string pickupNotes)
        {
            // Vehicle and notes form an anonymous JSON body, while the order id goes only into the
            // path.
            var param = new
            {
                Vehicle = vehicle,
                PickupNotes = pickupNotes
            };

            var json = await GetWebRequest("api/orders/" + orderId + "/parking", AppHttpMethod.POST, param);

            // The reply is a JSON string literal, so deserializing to string removes its quotes
            // and escapes.
            return JsonConvert.DeserializeObject<string>(json);
        }
        #endregion
    }
}
