// Checkout: from the cart's "Continuar" through delivery or pickup, payment and insurance to a placed order.
using AndroidHost;
using App2_2019.ViewModels;
using App2_2019.ViewModels.LookupModals;
using App2_2019.Views;
using Xamarin.Forms;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// The class implements IDisposable, so xUnit calls Dispose after each test and restores the TZ
    /// that Clock changes.
    /// </summary>
    [Collection("app")]
    public class CheckoutTests : IDisposable
    {
        private readonly AppFixture app;
        /// <summary>
        /// Read when each test's instance is created, before any Clock call. It is null when TZ is
        /// unset, and setting it back to null removes the variable.
        /// </summary>
        private readonly string zone = Environment.GetEnvironmentVariable("TZ");

        public CheckoutTests(AppFixture app)
        {
            this.app = app;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            // Drops the cached local zone so that TimeZoneInfo.Local reads TZ again.
            TimeZoneInfo.ClearCachedData();
        }

        private static string Tap(Screen screen, string shown, string text)
        {
            return screen.Do("tap " + AppFixture.Line(shown, text));
        }

        /// <summary>From home: adds one product to the cart and opens the cart.</summary>
        private static string AddToCart(Screen screen, string product, int extraUnits = 0)
        {
            // Opens the store from the screen currently shown, then opens the product.
            string detail = Tap(screen, Tap(screen, screen.Show(), "Comprar"), product);
            // Each "+" adds one unit before Agregar, so extraUnits = 3 puts four units in the
            // cart.
            for (int i = 0; i < extraUnits; i++)
            {
                detail = Tap(screen, detail, "[Botón] +");
            }
            return Tap(screen, Tap(screen, detail, "Agregar"), "cart_x64");
        }

        /// <summary>Signed in, from home: cart with one product, "Continuar", the tour closed.</summary>
        private string Checkout(Screen screen)
        {
            string tour = Tap(screen, AddToCart(screen, "Ibuprofeno"), "Continuar");
            // Continuar shows the tour, and Omitir closes it to leave the checkout page.
            return Tap(screen, tour, "Omitir");
        }

        /// <summary>
        /// The phone's clock is set to hour:xx, e.g. 09:xx so that the day's later pickup slots are open whenever the test runs.
        /// </summary>
        private static void Clock(int hour = 9)
        {
            // Example: hour 9 at 14:xx UTC gives (9 − 14 + 24) % 24 = 19, which the next line
            // turns into −5. At 03:xx UTC the result is 6 and stays 6.
            int offset = (hour - DateTime.UtcNow.Hour + 24) % 24;
            // Keeps the offset between −11 and 12, so the zone name below stays short of a full
            // day.
            offset = offset > 12 ? offset - 24 : offset;
            // Etc zone names carry the sign reversed. −5 becomes "Etc/GMT+5", five hours behind
            // UTC, so 14:xx UTC reads 09:xx; 6 becomes "Etc/GMT-6". Only the hour moves, never the
            // minutes.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>On the pickup page: branch Naco, the 9 PM slot and the cell phone; back on the checkout.</summary>
        private static string ChoosePickup(Screen screen, string pickup)
        {
            // The clock is set before the hour list opens, so the 9 PM slot is still ahead on the
            // phone.
            Clock();
            pickup = Tap(screen, pickup, "Sucursal Naco");
            pickup = Tap(screen, Tap(screen, pickup, "hora de recogida"), "09:00 PM - 10:00 PM");
            // The contact number is chosen from a list, hence pick instead of type.
            pickup = screen.Do("pick " + AppFixture.Line(pickup, "número de contacto") + " 8295551234");
            return Tap(screen, pickup, "[Botón] Continuar");
        }

        /// <summary>On the delivery page: "+" and a new address in Cienfuegos, a sector without delivery; back on the list.</summary>
        private static string AddAddress(Screen screen, string addresses, string name)
        {
            string form = Tap(screen, addresses, "plus_iconx64");
            screen.Do("type " + AppFixture.Line(form, "Nombre Dirección") + " " + name);
            Tap(screen, Tap(screen, form, "Seleccionar Provincia"), "Santiago");
            Tap(screen, Tap(screen, form, "Seleccionar Municipio"), "Santiago de los Caballeros");
            // Each selector opens its own list. The province must come first, then the
            // municipality, then the sector.
            Tap(screen, Tap(screen, form, "Seleccionar Sector"), "Cienfuegos");
            screen.Do("type " + AppFixture.Line(form, "Calle") + " Calle 5");
            screen.Do("type " + AppFixture.Line(form, "Número") + " 8");
            screen.Do("type " + AppFixture.Line(form, "Teléfono") + " 8095550000");
            // Aceptar saves the address and returns the list of addresses.
            return Tap(screen, form, "Aceptar");
        }

        private static string ChoosePayment(Screen screen, string checkout, string method)
        {
            // Opens the payment choice and taps the method by its text.
            return Tap(screen, Tap(screen, checkout, "Método de Pago"), method);
        }

        [Fact]
        public void ContinuarAsksSignInThenShowsTourOnceThenCheckout()
        {
            var screen = app.Start();
            screen.Do("1");
            string cart = AddToCart(screen, "Ibuprofeno");

            // Without a signed-in user, Continuar opens the login modal instead of checkout.
            string login = Tap(screen, cart, "Continuar");
            Assert.Contains("LoginPage (modal)", login);
            screen.Do("type " + AppFixture.Line(login, "Email") + " maria.perez@example.com");
            screen.Do("type " + AppFixture.Line(login, "Contraseña") + " Clave123");
            // After signing in, the cart is shown again and Continuar must be tapped once more.
            cart = Tap(screen, login, "Iniciar Sesión");

            string tour = Tap(screen, cart, "Continuar");
            Assert.Contains("NewFeaturesPresentationPage (modal)", tour);
            string checkout = Tap(screen, tour, "Omitir");
            Assert.Contains("== CheckoutPage ==", checkout);
            Assert.Contains("Ibuprofeno 400 mg 20 tabletas", checkout);

            cart = screen.Do("back");
            // The second Continuar goes straight to checkout, so the tour is shown only once.
            Assert.Contains("== CheckoutPage ==", Tap(screen, cart, "Continuar"));
            screen.Do("quit");
        }

        [Fact]
        public void CartLineOverStockShowsItsMessageInsteadOfCheckout()
        {
            var screen = app.StartSignedIn();
            // Three extra units make four of a product that has three in stock.
            string cart = AddToCart(screen, "Jarabe para la tos", 3);

            string alert = Tap(screen, cart, "Continuar");
            Assert.Contains("Algunos artículos han tenido cambios", alert);
            // Answering "1" returns to the cart, with the stock message on the line that has too
            // many units.
            cart = screen.Do("1");
            Assert.Contains("== CartPage ==", cart);
            Assert.Contains("Solo quedan 3 unidades disponibles.", cart);
            screen.Do("quit");
        }

        [Fact]
        public void HomeDeliveryOffersToEditAnIncompleteAddressAddsAnEmptyOneAndFillsTheDeliveryRow()
        {
            var screen = app.StartSignedIn();
            string addresses = Tap(screen, Checkout(screen), "· Delivery");

            // Oficina has missing data, so choosing it asks whether to edit it instead of filling
            // the delivery row.
            string alert = Tap(screen, addresses, "Oficina");
            Assert.Contains("La dirección seleccionada tiene datos incompletos. ¿Desea editarla?", alert);
            string form = screen.Do("Editar");
            Assert.Contains("== CreateAddressPage ==", form);
            Assert.Contains("Calle: Av. Winston Churchill", form);
            // "+" opened after editing Oficina must give a blank form, not Oficina's data left
            // over.
            form = Tap(screen, screen.Do("back"), "plus_iconx64");
            Assert.Contains("== CreateAddressPage ==", form);
            Assert.DoesNotContain("Winston Churchill", form);

            string checkout = Tap(screen, screen.Do("back"), "Casa");
            Assert.Contains("== CheckoutPage ==", checkout);
            // Casa is complete, and choosing it fills the delivery row with its name and street.
            Assert.Contains("Delivery · Casa · Calle Los Robles 12", checkout);
            screen.Do("quit");
        }

        [Fact]
        public void AddressSavedFromHomeDeliveryIsListedOnceAndWithoutServiceShowsTheServerMessage()
        {
            var screen = app.StartSignedIn();
            // A name from "Finca 1000" to "Finca 9998" that varies between runs, so the Single
            // check below is unlikely to meet an earlier run's address.
            string name = "Finca " + new Random().Next(1000, 9999);
            string addresses = AddAddress(screen, Tap(screen, Checkout(screen), "· Delivery"), name);
            // Saving must not list Casa twice, nor the new address twice.
            Assert.Single(addresses.Split('\n'), l => l.Contains("[Fila] Casa"));
            Assert.Single(addresses.Split('\n'), l => l.Contains(name));
            Assert.Contains("No tenemos servicio de entrega en Cienfuegos.", Tap(screen, addresses, name));
            // The alert shows the server's message for a sector with no delivery, and "1" returns
            // to the delivery page.
            Assert.Contains("== DeliveryPage ==", screen.Do("1"));
            screen.Do("quit");
        }

        [Fact]
        public void HomeDeliveryChecksTheNextAddressAfterALostConnection()
        {
            var screen = app.StartSignedIn();
            string addresses = Tap(screen, Checkout(screen), "· Delivery");
            // Casa's check is made while /api/orders/validate fails.
            Assert.Contains("** Error **", app.Offline(screen, "/api/orders/validate", "tap " + AppFixture.Line(addresses, "Casa")));
            // After OK, Oficina still gets its own check, which shows that the failure did not
            // block later choices.
            Assert.Contains("La dirección seleccionada tiene datos incompletos.", Tap(screen, screen.Do("OK"), "Oficina"));
            screen.Do("quit");
        }

        [Fact]
        public void PickupTimeOffersTheChosenBranchHours()
        {
            var screen = app.StartSignedIn();
            string pickup = Tap(screen, Tap(screen, Checkout(screen), "· Pickup"), "Sucursal Naco");
            // Set after the branch is chosen but before the hour list opens, so the slots are
            // judged at 09:xx.
            Clock();
            pickup = Tap(screen, Tap(screen, pickup, "hora de recogida"), "10:00 PM - 11:00 PM");
            Assert.Contains("hora de recogida...: 10:00 PM - 11:00 PM", pickup);
            screen.Do("quit");
        }

        [Fact]
        public void PickupTimeAfterElevenAtNightOffersNoSlotOfTheDay()
        {
            var screen = app.StartSignedIn();
            string pickup = Tap(screen, Tap(screen, Checkout(screen), "· Pickup"), "Sucursal Naco");
            // At 23:xx the 9 PM slot of the day is past, so choosing it leaves the picker open.
            Clock(23);
            string picker = Tap(screen, Tap(screen, pickup, "hora de recogida"), "09:00 PM - 10:00 PM");
            Assert.Contains("DateTimePickerModalPage (modal)", picker);
            // The list clears its selection.
            var viewModel = (DateTimePickerViewModel)Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext;
            // The selection is cleared on the main thread and the test waits for it. Clearing must
            // not close the picker.
            Device.InvokeOnMainThreadAsync(() => viewModel.SelectedTimePickerItem = null).Wait();
            Assert.Contains("DateTimePickerModalPage (modal)", screen.Show());
            screen.Do("quit");
        }

        [Fact]
        public void BranchPickupNeedsBranchTimeAndPhoneThenFillsThePickupRow()
        {
            var screen = app.StartSignedIn();
            string pickup = Tap(screen, Checkout(screen), "· Pickup");
            // The branch search leaves only Naco, so the Santiago branch is gone from the list.
            pickup = screen.Do("type " + AppFixture.Line(pickup, "Buscar sucursal") + " Naco");
            Assert.Contains("Sucursal Naco", pickup);
            Assert.DoesNotContain("Sucursal Santiago Centro", pickup);

            // Continuar with nothing chosen lists both missing choices in one alert.
            string alert = Tap(screen, pickup, "[Botón] Continuar");
            Assert.Contains("Debe seleccionar Sucursal.", alert);
            Assert.Contains("Debe seleccionar Hora de recogida.", alert);

            // "1" closes the alert and returns the pickup page, where ChoosePickup makes all three
            // choices.
            string checkout = ChoosePickup(screen, screen.Do("1"));
            Assert.Contains("PickUp · Sucursal Naco", checkout);
            Assert.Contains("Hora de recogida: 09:00 PM - 10:00 PM", checkout);
            screen.Do("quit");
        }

        [Fact]
        public void PickupRefusesCashAndIsPlacedByCardAfterItsCvv()
        {
            var screen = app.StartSignedIn();
            string checkout = ChoosePickup(screen, Tap(screen, Checkout(screen), "· Pickup"));

            checkout = ChoosePayment(screen, checkout, "Efectivo");
            // Cash is refused for pickup, and the message appears on the checkout page instead of
            // the method.
            Assert.Contains("No se aceptan pagos en efectivo si la orden es PickUp.", checkout);
            checkout = ChoosePayment(screen, checkout, "Visa terminada en 1111");
            Assert.Contains("Método de Pago · Tarjeta 1111", checkout);
            Assert.DoesNotContain("No se aceptan pagos", checkout);

            Assert.Contains("Inserte CVV:", Tap(screen, checkout, "[Toque] Procesar Orden"));
            // A two-digit CVV is not taken and the prompt returns. 123 places the order for
            // 185.00, Ibuprofeno's price.
            Assert.Contains("Inserte CVV:", screen.Do("12"));
            string confirmation = screen.Do("123");
            Assert.Contains("OrderConfirmationPage (modal)", confirmation);
            Assert.Contains("fue recibida. Total a pagar: RD$185.00.", confirmation);
            screen.Do("quit");
        }

        [Fact]
        public void InsuranceNeedsPrescriptionPhotoAndLeavesTheDifferenceToPay()
        {
            string photo = Path.Combine(Path.GetTempPath(), "receta-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            var screen = app.StartSignedIn();
            string checkout = Tap(screen, Tap(screen, Checkout(screen), "· Delivery"), "Casa");

            string insurance = Tap(screen, checkout, "Seguro Médico");
            string alert = Tap(screen, insurance, "Aplicar");
            // Aplicar without a prescription photo is refused.
            Assert.Contains("Debe seleccionar Foto Receta.", alert);
            screen.Do("1");
            Assert.Contains("Galería de Imágenes", Tap(screen, insurance, "Seleccionar imagen"));
            screen.Do("Galería de Imágenes");
            // After "Seleccionar imagen", the image source is chosen by its text, and the photo
            // command supplies the temp file.
            insurance = screen.Do("photo " + photo);
            checkout = Tap(screen, Tap(screen, insurance, "Seguros Salud Plus"), "Aplicar");
            Assert.Contains("Seguro Médico · Seguros Salud Plus", checkout);
            Assert.Matches(@"Cobertura\n\d+\. RD\$ 148\.00\n", checkout);
            // 148.00 covered plus 37.00 difference equals 185.00, the product's price. Only the
            // difference is left to pay.
            Assert.Matches(@"Diferencia\n\d+\. RD\$ 37\.00\n", checkout);

            checkout = ChoosePayment(screen, checkout, "Efectivo");
            Assert.Contains("Total 37.00", Tap(screen, checkout, "[Toque] Procesar Orden"));
            // The cash prompt shows the 37.00 total, and 40 covers it, so the order is placed.
            Assert.Contains("Total a pagar: RD$37.00.", screen.Do("40"));
            screen.Do("quit");
            File.Delete(photo);
        }

        [Fact]
        public void InsuranceCoverageAndListShowALostConnectionAndTheListLoadsOnRefresh()
        {
            var screen = app.StartSignedIn();
            string cart = AddToCart(screen, "Ibuprofeno");
            // Continuar asks for the insurance coverage. When that call fails the message is
            // shown, and after OK the tour still follows.
            Assert.Contains("No se pudo conectar con el servidor.", app.Offline(screen, "/orders/cart/calculateInsuranceCoverage", "tap " + AppFixture.Line(cart, "Continuar")));
            string checkout = Tap(screen, screen.Do("OK"), "Omitir");
            Assert.Contains("No se pudo conectar con el servidor.", app.Offline(screen, "/account/ars", "tap " + AppFixture.Line(checkout, "Seguro Médico")));
            // [Actualizar] loads the insurer list again once the connection is back.
            Assert.Contains("Seguros Salud Plus", Tap(screen, screen.Do("OK"), "[Actualizar]"));
            screen.Do("quit");
        }

        [Fact]
        public void InsuranceOpenedTwiceIsAppliedOnceAndCanBeAppliedAgain()
        {
            string photo = Path.Combine(Path.GetTempPath(), "receta-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            var screen = app.StartSignedIn();
            string checkout = Checkout(screen);
            Tap(screen, checkout, "Seguro Médico");
            string insurance = Tap(screen, screen.Do("back"), "Seguro Médico");
            // The checkout page's view model is found under the insurance page in the navigation
            // stack, and a counter is attached to its insurance event.
            var viewModel = (CheckoutPageViewModel)Application.Current.MainPage.Navigation.NavigationStack.First(p => p is CheckoutPage).BindingContext;
            int selected = 0;
            viewModel.Insurance.OnInsuranceSelected += (o, e) => selected++;

            Tap(screen, insurance, "Seleccionar imagen");
            screen.Do("Galería de Imágenes");
            insurance = screen.Do("photo " + photo);
            checkout = Tap(screen, Tap(screen, insurance, "Seguros Salud Plus"), "Aplicar");
            // Although the insurance page was opened twice, applying raises the event only once.
            Assert.Equal(1, selected);
            // Opening the page again and applying raises the event again and keeps the same
            // insurer.
            checkout = Tap(screen, Tap(screen, checkout, "Seguro Médico"), "Aplicar");
            Assert.Contains("Seguro Médico · Seguros Salud Plus", checkout);
            Assert.Equal(2, selected);
            screen.Do("quit");
            File.Delete(photo);
        }

        [Fact]
        public void HomeDeliveryPaidInCashAsksAnAmountCoveringTheTotalThenEmptiesTheCart()
        {
            var screen = app.StartSignedIn();
            string checkout = Checkout(screen);
            checkout = Tap(screen, checkout, "[Toque] Procesar Orden");
            Assert.Contains("Debe seleccionar un método de entrega.", checkout);
            // Processing with no delivery method and no payment method lists both missing choices.
            Assert.Contains("Debe seleccionar un método de pago.", checkout);

            checkout = Tap(screen, Tap(screen, checkout, "· Delivery"), "Casa");
            checkout = ChoosePayment(screen, checkout, "Efectivo");
            Assert.Contains("Especifique su monto en efectivo:", Tap(screen, checkout, "[Toque] Procesar Orden"));
            // 100 is less than the 185.00 total, so the prompt comes back. 500 covers the total
            // and places the order.
            Assert.Contains("Especifique su monto en efectivo:", screen.Do("100"));
            string confirmation = screen.Do("500");
            Assert.Contains("fue recibida. Total a pagar: RD$185.00.", confirmation);

            string home = Tap(screen, confirmation, "Aceptar");
            Assert.Contains("== HomePage ==", home);
            // After Aceptar the app returns home, and the order has emptied the cart.
            Assert.Contains("No hay productos agregados...", Tap(screen, home, "cart_x64"));
            screen.Do("quit");
        }
    }
}
