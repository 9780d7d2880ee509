// Catalogue and cart jobs (C1–C8, K1–K3) run through the host's screen on the web API replacement.
using System.ComponentModel;
using System.Net.Http;
using AndroidHost;
using App2_2019.ViewModels.Components;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// Shares the AppFixture and its web API replacement with the other classes of the "app"
    /// collection. xUnit runs these classes one at a time, so the console swap and the cart file
    /// below are not touched by another test at the same moment.
    /// </summary>
    [Collection("app")]
    public class CatalogueTests
    {
        private readonly AppFixture app;

        public CatalogueTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Taps the line that holds the text, or the one that many lines after it.</summary>
        private static string Tap(Screen screen, string shown, string text, int after = 0)
        {
            // Line's result is parsed as a number so that an offset can be added. With after = 1
            // the tap lands on the line right below the text, such as a switch or a trash icon.
            return screen.Do("tap " + (int.Parse(AppFixture.Line(shown, text)) + after));
        }

        private static int Rows(string shown)
        {
            // Counts only the lines marked "[Fila]". Headers, buttons and messages on the screen
            // are left out of the count.
            return shown.Split('\n').Count(l => l.Contains("[Fila]"));
        }

        /// <summary>Starts the app, closes the welcome message and taps the home tile with the text.</summary>
        private (Screen Screen, string Shown) OpenTile(string tile)
        {
            var screen = app.Start();
            // The app opens with a welcome message. Answering "1" closes it and returns the home
            // screen, where the tile is found.
            string home = screen.Do("1");
            return (screen, Tap(screen, home, tile));
        }

        private (Screen Screen, string Store) OpenStore()
        {
            return OpenTile("[Toque] Comprar");
        }

        /// <summary>Opens a product from the store and taps "Agregar"; returns the screen after the tap.</summary>
        private static string AddFromStore(Screen screen, string store, string product)
        {
            string detail = Tap(screen, store, product);
            // The returned screen is still the product page, now showing the cart icon and its
            // badge.
            return Tap(screen, detail, "[Toque] Agregar");
        }

        private static JObject CartFile()
        {
            // Reads the cart the app keeps on the phone, Documents/CartInfo.txt under HOME, and
            // parses it as JSON. Tests read it after each change to see what was saved.
            return JObject.Parse(File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "CartInfo.txt")));
        }

        [Fact]
        public void StoreListsPricesAndLoadsTheNextPageOnScroll()
        {
            var (screen, store) = OpenStore();
            // Acetaminofén shows its sale price and then its list price. Ibuprofeno's row must end
            // after one price; the "\n" checks this once "\r" is removed, whatever the line
            // ending.
            Assert.Contains("[Fila] Acetaminofén 500 mg 24 tabletas · RD$ 120.00 · RD$ 150.00", store);
            Assert.Contains("[Fila] Ibuprofeno 400 mg 20 tabletas · RD$ 185.00\n", store.Replace("\r", ""));
            // The first page holds 20 rows. Algodón is on a later page, so it is not loaded yet.
            Assert.Equal(20, Rows(store));
            Assert.DoesNotContain("Algodón", store);

            string more = Tap(screen, store, "ver más");
            // "ver más" loads the second page, and its two rows are added below the first 20.
            Assert.Equal(22, Rows(more));
            Assert.Contains("Algodón 100 g", more);
            screen.Do("quit");
        }

        /// <summary>Runs the first action on the app's thread and the second once the list starts loading.</summary>
        private static void WhileLoading(FeaturedItemListComponent store, Action load, Action then)
        {
            // The handler is declared as null first so that the lambda can refer to itself and
            // unsubscribe.
            PropertyChangedEventHandler started = null;
            started = (s, e) =>
            {
                // Reacts only when IsLoading turns true. The change back to false and changes to
                // other properties are ignored.
                if (e.PropertyName == "IsLoading" && store.IsLoading)
                {
                    // Unsubscribes before calling then, so then runs only once, even if it starts
                    // a load that raises IsLoading again.
                    store.PropertyChanged -= started;
                    then();
                }
            };
            store.PropertyChanged += started;
            // load is posted to the main thread after the handler is attached, so the start of
            // loading cannot be missed.
            Device.BeginInvokeOnMainThread(load);
        }

        [Fact]
        public void AScrollOrRefreshWhileTheListLoadsKeepsItsPages()
        {
            var (screen, _) = OpenStore();
            // The first CollectionView on the top page is the product list. Its BindingContext is
            // the list component, and the test drives its loading directly.
            var list = Application.Current.MainPage.Navigation.NavigationStack.Last().Descendants().OfType<CollectionView>().First();
            var store = (FeaturedItemListComponent)list.BindingContext;

            // A scroll to the end while a refresh loads: the refresh shows page 1 alone.
            WhileLoading(store, () => store.RefreshCommand.Execute(null), list.SendRemainingItemsThresholdReached);
            // 20 rows show that the page-2 request made during the refresh added nothing.
            Assert.Equal(20, Rows(screen.Do("")));

            // A refresh while page 2 loads: page 2 is added to page 1.
            WhileLoading(store, list.SendRemainingItemsThresholdReached, () => store.RefreshCommand.Execute(null));
            // 22 rows are page 1's 20 plus page 2's two: none is lost to the refresh and none is
            // doubled.
            Assert.Equal(22, Rows(screen.Do("")));
            screen.Do("quit");
        }

        [Fact]
        public void SearchNarrowsTheListAndAnUnknownNameShowsNoResults()
        {
            var (screen, store) = OpenStore();
            string found = screen.Do("type " + AppFixture.Line(store, "Buscar producto") + " vita");
            // "vita" matches exactly two product names.
            Assert.Equal(2, Rows(found));
            Assert.Contains("Vitamina C 1000 mg", found);
            Assert.Contains("Multivitamínico adulto", found);

            string none = screen.Do("type " + AppFixture.Line(found, "Buscar producto") + " zzz");
            // With no match the list is empty, and the no-results text is shown instead of rows.
            Assert.Equal(0, Rows(none));
            Assert.Contains("Busqueda sin resultados", none);
            screen.Do("quit");
        }

        [Fact]
        public void FilterPageAppliesCategoryAndOrderToTheList()
        {
            var (screen, store) = OpenStore();
            // The filter icon follows the search icon after the search entry.
            string filters = Tap(screen, store, "Buscar producto", 2);
            Assert.Contains("== ProductsFilterPage ==", filters);

            string categories = Tap(screen, filters, "Categorías");
            // Picking Belleza returns to the filter page, whose row now shows the chosen category.
            filters = Tap(screen, categories, "Belleza");
            Assert.Contains("Categorías · Belleza", filters);
            Tap(screen, filters, "Ordenar por");
            // The order options come as a choice screen, and the option is answered by its text.
            filters = screen.Do("Precio: mayor a menor");
            Assert.Contains("Ordenar por · Precio: mayor a menor", filters);

            string list = Tap(screen, filters, "Aplicar");
            var rows = list.Split('\n').Where(l => l.Contains("[Fila]")).ToList();
            // Belleza holds three products. With "mayor a menor" the most expensive must come
            // first: perfume, then protector, then crema.
            Assert.Equal(3, rows.Count);
            Assert.Contains("Perfume floral", rows[0]);
            Assert.Contains("Protector solar", rows[1]);
            Assert.Contains("Crema hidratante", rows[2]);
            screen.Do("quit");
        }

        [Fact]
        public void OrderOptionsLostOnTheWayShowTheConnectionAlertAndOnlyCancelar()
        {
            var screen = app.Start();
            string home = screen.Do("1");
            // The order options are requested when the store opens, so the alert appears on the
            // home tap and not when the filters open.
            string lost = app.Offline(screen, "/api/GetProductFilterOrderOptions", "tap " + AppFixture.Line(home, "[Toque] Comprar"));
            Assert.Contains("Error de conexión", lost);
            string filters = Tap(screen, screen.Do("OK"), "Buscar producto", 2);
            // With no options loaded, the order choice offers only Cancelar as option 1. Trim
            // drops the trailing line ends before EndsWith.
            Assert.EndsWith("1) Cancelar", Tap(screen, filters, "Ordenar por").Trim());
            screen.Do("quit");
        }

        [Fact]
        public void AProductThatFailsToLoadOpensNoPageAndOpensOnTheNextTap()
        {
            var (screen, store) = OpenStore();
            // After the failed request the store must still be on screen once OK is pressed, and a
            // second tap must open the product.
            string lost = app.Offline(screen, "/api/product", "tap " + AppFixture.Line(store, "Ibuprofeno"));
            Assert.Contains("Error de conexión", lost);
            store = screen.Do("OK");
            Assert.Contains("== StorePage ==", store);
            Assert.Contains("== ProductDetailPage ==", Tap(screen, store, "Ibuprofeno"));
            screen.Do("quit");
        }

        /// <summary>Opens the brands of the filter page: five a page, seven in all.</summary>
        private (Screen Screen, string Brands) OpenBrands()
        {
            var (screen, store) = OpenStore();
            string filters = Tap(screen, store, "Buscar producto", 2);
            return (screen, Tap(screen, filters, "Marcas"));
        }

        [Fact]
        public void BrandsStopAtTheLastPageAndStartAgainWhenTheSearchIsCleared()
        {
            var (screen, brands) = OpenBrands();
            // Rows counts one more than the brands shown: 6 for the first five, 8 for all seven.
            Assert.Equal(6, Rows(brands));
            brands = Tap(screen, brands, "ver más");
            Assert.Equal(8, Rows(brands));
            // A third "ver más" after the last page adds no rows.
            Assert.Equal(8, Rows(Tap(screen, brands, "ver más")));

            // "a" has two pages too; clearing it lists the first page of all brands.
            string found = screen.Do("type " + AppFixture.Line(brands, "Buscar marcas") + " a");
            // The type command is sent with no text after the field, which clears the search.
            string cleared = screen.Do("type " + AppFixture.Line(found, "Buscar marcas"));
            Assert.Equal(6, Rows(cleared));
            // After clearing, paging starts again from page 1, so one "ver más" again reaches all
            // seven brands.
            Assert.Equal(8, Rows(Tap(screen, cleared, "ver más")));
            screen.Do("quit");
        }

        [Fact]
        public void BrandsLoadAgainAfterALostConnection()
        {
            var (screen, brands) = OpenBrands();
            // The search for "vit" is sent while the brands request fails.
            string lost = app.Offline(screen, "/brands", "type " + AppFixture.Line(brands, "Buscar marcas") + " vit");
            Assert.Contains("Error de conexión", lost);

            brands = screen.Do("OK");
            // [Actualizar] repeats the search still in the field. Two brands match "vit", and the
            // loading text must be gone.
            string found = Tap(screen, brands, "[Actualizar]");
            Assert.Equal(2, Rows(found));
            Assert.Contains("Vitalis", found);
            Assert.DoesNotContain("Cargando", found);
            screen.Do("quit");
        }

        [Fact]
        public void OnSaleSwitchListsOnlyDiscountedProducts()
        {
            var (screen, store) = OpenStore();
            string filters = Tap(screen, store, "Buscar producto", 2);
            // The switch sits on the line below the "En Descuento" label, hence the offset of 1.
            filters = Tap(screen, filters, "En Descuento", 1);
            Assert.Contains("[Interruptor] sí", filters);

            string list = Tap(screen, filters, "Aplicar");
            // Seven products are on sale. Multivitamínico and Ibuprofeno are not, so they must not
            // appear.
            Assert.Equal(7, Rows(list));
            Assert.Contains("Acetaminofén 500 mg 24 tabletas · RD$ 120.00 · RD$ 150.00", list);
            Assert.DoesNotContain("Multivitamínico", list);
            Assert.DoesNotContain("Ibuprofeno", list);
            screen.Do("quit");
        }

        [Fact]
        public void CategoryTileOpensItsGridWithDisclaimersAndACuratedList()
        {
            var (screen, popup) = OpenTile("[Toque] Belleza");
            // The tile opens an information popup first. Answering "1" closes it and shows the
            // category grid.
            Assert.Contains("** Información **", popup);
            Assert.Contains("Envío gratis en compras de belleza", popup);

            string grid = screen.Do("1");
            Assert.Contains("Belleza", grid);
            Assert.Contains("Precios válidos solo en la aplicación.", grid);
            Assert.Contains("Hasta agotar existencias.", grid);
            Assert.Contains("Ofertas", grid);

            // The list asks for allowSale=true: its products on sale.
            string list = Tap(screen, grid, "Lo más nuevo");
            // Only the two Belleza products on sale are listed.
            Assert.Equal(2, Rows(list));
            Assert.Contains("Protector solar FPS 50", list);
            Assert.Contains("Perfume floral 100 ml", list);

            string lost = app.Offline(screen, "/api/ProductsByList", "tap " + AppFixture.Line(list, "[Actualizar]"));
            Assert.Contains("** Error **", lost);
            list = screen.Do("OK");
            // After the failed refresh the list keeps the rows it already had, so searching
            // "perfume" still finds one.
            Assert.Equal(1, Rows(screen.Do("type " + AppFixture.Line(list, "Buscar producto") + " perfume")));
            screen.Do("quit");
        }

        [Fact]
        public void ASuggestedProductOpensWithItsOwnSuggestions()
        {
            var (screen, store) = OpenStore();
            string detail = Tap(screen, store, "Acetaminofén");
            Assert.Contains("Otros clientes también compraron", detail);
            Assert.Contains("[Toque] Ibuprofeno 400 mg 20 tabletas", detail);

            string suggested = Tap(screen, detail, "[Toque] Ibuprofeno");
            Assert.Contains("== ProductDetailPage ==", suggested);
            Assert.Contains("Ibuprofeno 400 mg 20 tabletas", suggested);
            Assert.Contains("RD$ 185.00", suggested);
            Assert.Contains("[Toque] Acetaminofén 500 mg 24 tabletas", suggested);
            // A product is left out of its own suggestions, while the product it was reached from
            // is listed.
            Assert.DoesNotContain("[Toque] Ibuprofeno", suggested);

            // The quantity does not go below one.
            string less = Tap(screen, suggested, "[Botón] -");
            // Pressing "-" at quantity 1 leaves 1. The "\n" makes sure the button text is exactly
            // 1 and not a longer number.
            Assert.Contains("[Botón] 1\n", less.Replace("\r", ""));
            screen.Do("quit");
        }

        [Fact]
        public void AddToCartShowsToastBadgeAndSavesTheCartLocallyAndOnTheServer()
        {
            var (screen, store) = OpenStore();
            // The toast is printed by the device.
            var console = Console.Out;
            // Console.Out is swapped only around the add and put back in finally, so a throwing
            // add cannot leave the console captured for later tests.
            var printed = new StringWriter();
            Console.SetOut(printed);
            string added;
            try
            {
                added = AddFromStore(screen, store, "Protector solar");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Toast: Artículo añadido", printed.ToString());
            // The line after the cart icon is the badge, and it must show one item.
            Assert.Contains("[Botón] (imagen cart_x64.png)\n3. 1\n", added.Replace("\r", ""));

            var file = CartFile();
            // Protector solar is item 105 in both the phone's copy and the server's copy of the
            // cart.
            Assert.Equal(105, (int)file["Items"][0]["ItemId"]);
            using var client = new HttpClient();
            // The cart id saved on the phone is used to fetch the same cart from the API. The
            // server must hold the item once, with quantity 1.
            var server = JObject.Parse(client.GetStringAsync(app.ApiUrl + "api/cart/" + file["ShoppingCartId"]).Result);
            Assert.Equal(105, (int)server["Items"][0]["ItemId"]);
            Assert.Equal(1, (int)server["Items"][0]["Quantity"]);
            screen.Do("quit");
        }

        [Fact]
        public void ACartStartedAfterSigningOutIsNotSavedUnderTheFormerUser()
        {
            var screen = app.StartSignedIn("jose.diaz@example.com");
            // From the profile, the logout icon asks for confirmation, and "Aceptar" signs the
            // user out before the session ends.
            Tap(screen, Tap(screen, screen.Show(), "user_x64"), "logout_iconx64");
            screen.Do("Aceptar");
            screen.Do("quit");

            // The app starts again on the same phone, with nobody signed in.
            screen = Screen.Start("");
            string store = Tap(screen, screen.Do("1"), "[Toque] Comprar");
            AddFromStore(screen, store, "Protector solar");
            // The saved cart must carry a null UserId, not the id of the user who signed out
            // before.
            Assert.Equal(JTokenType.Null, CartFile()["UserId"].Type);
            screen.Do("quit");
        }

        [Fact]
        public void PriceScannerOpensTheProductAndAnUnknownCodeShowsItsMessage()
        {
            var (screen, scanner) = OpenTile("Lector de precios");
            Assert.Contains("== Lector de Precios ==", scanner);

            // The scanned code opens the product's detail page with its price and its suggestions,
            // without the product itself.
            string detail = screen.Do("scan 7460000000105");
            Assert.Contains("Protector solar FPS 50 200 ml", detail);
            Assert.Contains("RD$ 850.00", detail);
            Assert.Contains("[Toque] Crema hidratante facial", detail);
            Assert.DoesNotContain("[Toque] Protector solar", detail);

            string home = screen.Do("back");
            Tap(screen, home, "Lector de precios");
            // The scanner is opened again from home, and a code with no product shows the
            // not-found message.
            string unknown = screen.Do("scan 7460000009999");
            Assert.Contains("Artículo no encontrado", unknown);
            screen.Do("quit");
        }

        /// <summary>Adds Acetaminofén (120.00, list 150.00, no tax) and Protector solar (850.00, list 995.00, 18 %) and opens the cart.</summary>
        private (Screen Screen, string Cart) CartWithTwoProducts()
        {
            var (screen, store) = OpenStore();
            AddFromStore(screen, store, "Acetaminofén");
            store = screen.Do("back");
            string added = AddFromStore(screen, store, "Protector solar");
            // Returns the cart page opened from the icon on the second product page.
            return (screen, Tap(screen, added, "cart_x64"));
        }

        [Fact]
        public void CartShowsSubtotalDiscountTaxAndTotal()
        {
            var (screen, cart) = CartWithTwoProducts();
            Assert.Contains("== CartPage ==", cart);
            Assert.Contains("Acetaminofén 500 mg 24 tabletas", cart);
            Assert.Contains("Protector solar FPS 50 200 ml", cart);
            string totals = cart.Substring(cart.IndexOf("Subtotal"));
            Assert.Contains("Subtotal\n", totals.Replace("\r", ""));
            // With 18 % inside both Protector prices: 850/1.18 = 720.34 and 995/1.18 = 843.22.
            // Subtotal 150 + 843.22 = 993.22, discount 30 + 122.88 = 152.88, tax 720.34 × 0.18 =
            // 129.66. Total 993.22 − 152.88 + 129.66 = 970.00, which is 120 + 850. The \s+ and \d+
            // parts skip the line ends and line numbers between each label and its amount.
            Assert.Matches(@"Subtotal\s+\d+\. RD\$ 993\.22\s+\d+\. Descuento\s+\d+\. RD\$ 152\.88\s+\d+\. Impuesto\s+\d+\. RD\$ 129\.66\s+\d+\. Total\s+\d+\. RD\$ 970\.00", totals);
            Assert.Contains("[Toque] Continuar", cart);
            screen.Do("quit");
        }

        [Fact]
        public void CartQuantityChangesTotalsAndStaysAtLeastOne()
        {
            var (screen, store) = OpenStore();
            string added = AddFromStore(screen, store, "Protector solar");
            string cart = Tap(screen, added, "cart_x64");

            string more = Tap(screen, cart, "[Botón] +");
            Assert.Contains("[Botón] 2", more);
            // 2 × 850.00 = 1,700.00, and the file on the phone shows quantity 2 at once.
            Assert.Contains("RD$ 1,700.00", more);
            Assert.Equal(2, (int)CartFile()["Items"][0]["Quantity"]);

            string less = Tap(screen, more, "[Botón] -");
            // Two "-" presses from 2 stop at 1, and the saved quantity follows.
            less = Tap(screen, less, "[Botón] -");
            Assert.Contains("[Botón] 1", less);
            Assert.Contains("RD$ 850.00", less);
            Assert.Equal(1, (int)CartFile()["Items"][0]["Quantity"]);
            screen.Do("quit");
        }

        [Fact]
        public void RemovingALineKeepsTheDiscountOfTheRestAndTheLastEmptiesTheCart()
        {
            var (screen, cart) = CartWithTwoProducts();
            // The trash icon is the touchable line after each product name.
            string one = Tap(screen, cart, "Acetaminofén", 1);
            Assert.DoesNotContain("Acetaminofén", one);
            Assert.Contains("RD$ 850.00", one);
            // Only Protector solar's share is left: 843.22 − 720.34 = 122.88.
            Assert.Matches(@"Descuento\s+\d+\. RD\$ 122\.88\s+\d+\. Impuesto", one);

            string none = Tap(screen, one, "Protector solar", 1);
            Assert.Contains("No hay productos agregados...", none);
            // Removing the last line empties both the screen and the saved Items array.
            Assert.Empty(CartFile()["Items"]);
            screen.Do("quit");
        }
    }
}
