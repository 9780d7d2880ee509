/*
 * Holds the shopping cart as static state shared across the app, keeps a JSON copy in the cart
 * file, and sends the cart to the server through ShoppingFactory. Initialize loads the file at
 * start. Item changes then go through UpdateCart, which saves and sends at once, or
 * UpdateCartDelayed, which saves at once and sends 30 seconds later. Both build their payload with
 * GetCart. If ShoppingCartId changes during the wait, the delayed send is cancelled, and this is
 * how RemoveCart stops pending updates. Totals are computed on demand from the item list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using App2_2019.Models;           
using App2_2019.Services;
using App2_2019.ViewModels.Interfaces;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App2_2019
{
    public class AppCart
    {
        
        /// <summary>
        /// The cart's user: read from the app's user on each start (Initialize) and set again at
        /// sign-in.
        /// </summary>
        public static string UserId;
        public static Guid ShoppingCartId { get; set; }

        public static DateTime LastUpdatedTime { get; set; }

        /// <summary>
        /// Set to 1 by every save path and back to 0 by RemoveCart.
        /// </summary>
        public static short Status { get; set; }

        public static ICollection<CartItem> CartItems { get; set; }

        public static void Initialize()
        {
            try
            {
                // The list is set before anything else, so if reading or parsing the file fails,
                // the swallowed exception still leaves an empty list rather than null.
                CartItems = new List<CartItem>();
                UserId = App.Instance.UserInfo.UserId;
                if (File.Exists(AppConstants.CartInfoFile))
                {
                    var cart = JsonConvert.DeserializeObject<Cart>(File.ReadAllText(AppConstants.CartInfoFile));
                    ShoppingCartId = cart.ShoppingCartId;
                    LastUpdatedTime = cart.LastUpdatedTime;
                    Status = cart.Status;
                    // A cart saved without items keeps the empty list created above.
                    if(cart.Items != null)
                    {
                        CartItems = cart.Items.ToList();
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        public static void AddItemToCart(CartItem cartItem, bool showToast = true, OriginatingOrderInfo originatingOrder = null)
        {

            if (CartItems == null)
            {
                CartItems = new List<CartItem>();
            }
            // Items are merged by ItemId. Adding quantity 3 of an item already held with quantity
            // 2 leaves one entry with quantity 5, and the originating order, if any, is recorded
            // on that entry.
            if (CartItems.FirstOrDefault(x => x.ItemId == cartItem.ItemId) != null)
            {
                var existingItem = CartItems.FirstOrDefault(x => x.ItemId == cartItem.ItemId);
                existingItem.Quantity += cartItem.Quantity;
                if(originatingOrder != null)
                {
                    if(existingItem.OriginatingOrders == null)
                    {
                        existingItem.OriginatingOrders = new List<OriginatingOrderInfo>();
                    }
                    existingItem.OriginatingOrders.Add(originatingOrder);
                }
                // A merge only schedules the delayed sync, while a new item below triggers an
                // immediate UpdateCart.
                UpdateCartDelayed();
            }
            else
            {
                cartItem.ItemId = cartItem.ItemId;
                // New items are marked validated, and their originating-order list starts with the
                // given order.
                cartItem.Validated = true;
                if (originatingOrder != null)
                {
                    cartItem.OriginatingOrders = new List<OriginatingOrderInfo>() { originatingOrder };
                }
                CartItems.Add(cartItem);
                UpdateCart();
            }

            if (showToast)
            {
                var toast = DependencyService.Get<IToast>();  //Toast: Mostrar Mensaje
                toast.Show("Artículo añadido");
            } 
        }

        /// <summary>
        /// Copies the server-checked name and prices onto matching cart items, with RetailPrice
        /// becoming MsrpPrice. First throws for an id that is not in the cart. In that case, items
        /// updated before it keep their new values, the save is skipped and the error message is
        /// shown. Because the method is async void, callers cannot await it or catch its errors.
        /// </summary>
        public static async void UpdateAllFromValidatedItems(IEnumerable<ValidatedCartItem> cartItems)
        {
            try
            {
                foreach (var item in cartItems)
                {
                    var found = CartItems.First(x => x.ItemId == item.Id);
                    found.Name = item.Name;
                    found.SalePrice = item.SalePrice;
                    found.MsrpPrice = item.RetailPrice;
                }
                UpdateCartDelayed();

            }
            catch (Exception e)
            {
                await App.DisplayAlert("Error", e.Message, "OK");
            }

        }

        /// <summary>
        /// Works like UpdateAllFromValidatedItems but takes the name and prices from CartItem
        /// objects, with the same partial-update behaviour when an id is unknown.
        /// </summary>
        public static async void UpdateAllItems(IEnumerable<CartItem> cartItems)
        {
            try
            {
                foreach (var item in cartItems)
                {
                    var found = CartItems.First(x => x.ItemId == item.ItemId);
                    found.Name = item.Name;
                    found.SalePrice = item.SalePrice;
                    found.MsrpPrice = item.MsrpPrice;
                }
                UpdateCartDelayed();

            }
            catch (Exception e)
            {
                await App.DisplayAlert("Error", e.Message, "OK");
            }

        }

        public static void RemoveItem(int itemId)
        {
            // An unknown id removes nothing, yet the cart is still saved and a delayed sync is
            // scheduled.
            CartItems.Remove(CartItems.FirstOrDefault(x => x.ItemId == itemId));
            UpdateCartDelayed();
        }

        public static void RemoveCart()
        {
            // new Guid() is Guid.Empty. Changing the id makes any pending UpdateCartDelayed skip
            // its send, and the next UpdateCart creates a fresh id. The file is deleted rather
            // than rewritten, and nothing is sent.
            ShoppingCartId = new Guid();
            Status = 0;
            CartItems.Clear();
            File.Delete(AppConstants.CartInfoFile);
        }

        internal static void SetQuantity(int itemId, int quantity)
        {
            // Unknown ids are ignored and nothing is saved. A known id gets the quantity exactly
            // as given.
            if (CartItems.Any(x => x.ItemId == itemId))
            {
                CartItems.FirstOrDefault(x => x.ItemId == itemId).Quantity = quantity;
                UpdateCartDelayed();
            }
        }

        public static decimal GetCartTotal()
        {
            if(CartItems != null)
            {
                // Example: 2 units at 150 plus 1 unit at 80 give 380.
                return CartItems.Sum(x => x.SalePrice * x.Quantity);
            }
            return decimal.Zero;
        }

        public static decimal GetCartDiscount()
        {
            if (CartItems != null)
            {
                // Savings against list price: MsrpPrice 1600, SalePrice 1200 and quantity 2 give
                // 800.
                return CartItems.Sum(x => (x.MsrpPrice - x.SalePrice) * x.Quantity);
            }
            return decimal.Zero;
        }

        private static void UpdateFile()
        {
            // Writes a fresh GetCart snapshot, including UserId, over the whole file.
            var cartJsonString = JsonConvert.SerializeObject(GetCart());
            File.WriteAllText(path: AppConstants.CartInfoFile, contents: cartJsonString);
        }

        /// <summary>
        /// Saves locally right away but waits 30 seconds before sending; overlapping calls each
        /// send their own update afterwards, unless the cart was removed meanwhile.
        /// </summary>
        public static async void UpdateCartDelayed()
        {
            try
            {
                LastUpdatedTime = DateTime.Now;
                Status = 1;
                UpdateFile();
                // The id is captured before the wait and compared after it. Example: calls at
                // second 0 and second 10 send at seconds 30 and 40, but if RemoveCart runs at
                // second 20, neither sends.
                var shoppingCartId = ShoppingCartId;
                await Task.Delay((int)new TimeSpan(0, 0, 30).TotalMilliseconds);
                if (ShoppingCartId == shoppingCartId)
                    UpdateCart();

            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
        }

        public static async void UpdateCart()
        {
            try
            {
                // The local file is written before any network call, so a failed send still leaves
                // the change saved.
                LastUpdatedTime = DateTime.Now;
                Status = 1;
                UpdateFile();
                if (ShoppingCartId != new Guid())
                {
                    await ShoppingFactory.UpdateCart(GetCart());
                }
                else
                {
                    // A cart without an id gets a new Guid before its first send. The second
                    // UpdateFile stores that id, because the earlier write still held the empty
                    // one.
                    ShoppingCartId = Guid.NewGuid();
                    await ShoppingFactory.UpdateCart(GetCart());
                    UpdateFile();
                }
            }
            catch (Exception e)
            {
                await App.HandleConnectionException(e);
            }
        }

        public static Cart GetCart()
        {
            // Items is copied with ToList, so the returned Cart does not change when CartItems
            // changes later.
            return new Cart()
            {
                UserId = UserId,
                Items = CartItems.ToList(),
                LastUpdatedTime = LastUpdatedTime,
                ShoppingCartId = ShoppingCartId,
                Status = Status
            };
        }
        
    }
}
