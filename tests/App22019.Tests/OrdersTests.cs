// Orders, tracking, curbside pickup, survey and loyalty (jobs O1–O6, R1–R2, S1, X1–X2), signed in on the web API replacement.
using System.Net.Http.Json;
using AndroidHost;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace App22019.Tests
{
    [Collection("app")]
    public class OrdersTests
    {
        private readonly AppFixture app;

        public OrdersTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Finds the line in the given screen text that contains the text, taps it, and returns the
        /// screen that follows.
        /// </summary>
        private static string Tap(Screen screen, string shown, string text)
        {
            return screen.Do("tap " + AppFixture.Line(shown, text));
        }

        // José (second sample user) opens his order from Historial de Compra.
        private string OpenJoseOrder(Screen screen, string order)
        {
            // Starts from whatever is on screen, so it only works while the user icon is visible.
            string profile = Tap(screen, screen.Show(), "user_x64");
            string history = Tap(screen, profile, "Historial de Compra");
            return Tap(screen, history, "Orden No. " + order);
        }

        [Fact]
        public void HomeOrderOpensItsTracking()
        {
            var screen = app.StartSignedIn();
            string home = screen.Show();
            // The home page of the signed-in sample user lists order 5002 together with its
            // status.
            Assert.Contains("Orden no. 5002   -   Procesada", home);

            string tracking = Tap(screen, home, "Orden no. 5002");
            Assert.Contains("== PickupTimelinePage ==", tracking);
            Assert.Contains("Orden No. 5002", tracking);
            screen.Do("quit");
        }

        [Fact]
        public void HistoryCustomRangeChecksDatesThenFilters()
        {
            var screen = app.StartSignedIn();
            string history = Tap(screen, Tap(screen, screen.Show(), "user_x64"), "Historial de Compra");
            Assert.Contains("Orden No. 5001", history);

            // Picking the custom range shows the date pickers that the next steps set.
            history = screen.Do("pick " + AppFixture.Line(history, "[Lista]") + " Rango Personalizado");
            // Sets the first date picker to tomorrow, after the end date, so Aplicar must refuse
            // the range.
            screen.Do("pick " + AppFixture.Line(history, "[Fecha]") + " " + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy"));
            Assert.Contains("La fecha inicial no debe ser mayor a la fecha final.", Tap(screen, history, "Aplicar"));
            // Dismisses the date error before the range is set again.
            screen.Do("1");

            screen.Do("pick " + AppFixture.Line(history, "[Fecha] " + DateTime.Today.ToString("dd/MM/yyyy")) + " " + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"));
            // The range now starts twenty days back, which keeps order 5001 and drops 5002.
            screen.Do("pick " + AppFixture.Line(history, "[Fecha]") + " " + DateTime.Today.AddDays(-20).ToString("dd/MM/yyyy"));
            history = Tap(screen, history, "Aplicar");
            Assert.Contains("Orden No. 5001", history);
            Assert.DoesNotContain("Orden No. 5002", history);
            screen.Do("quit");
        }

        [Fact]
        public void OrderDetailLinkAsksToSignInThenOpensFromPush()
        {
            // Starts signed out; the first answer leads to the home page used later.
            var screen = app.Start();
            string home = screen.Do("1");
            // The push fields are separated by '|': a title, the text that identifies the
            // notification, and the deep link.
            screen.Do("push Orden|Antes de entrar|carolapp://orderdetail/5001");
            // Opening an order link while signed out only shows the sign-in message.
            Assert.Contains("Debe iniciar sesión en la aplicación para poder ver el detalle de su orden.", screen.Do("open " + AppFixture.Line(screen.Do("notifications"), "Antes de entrar")));
            screen.Do("1");
            string login = Tap(screen, home, "user_x64");
            screen.Do("type " + AppFixture.Line(login, "Email") + " maria.perez@example.com");
            screen.Do("type " + AppFixture.Line(login, "Contraseña") + " Clave123");
            Tap(screen, login, "Iniciar Sesión");

            // After sign-in, the same kind of link opens the order detail directly.
            screen.Do("push Orden|Su orden fue entregada|carolapp://orderdetail/5001");
            string detail = screen.Do("open " + AppFixture.Line(screen.Do("notifications"), "Su orden fue entregada"));
            Assert.Contains("== OrderDetailPage ==", detail);
            Assert.Contains("Orden No. 5001", detail);
            Assert.Contains("Vitamina C 1000 mg 30 tabletas", detail);
            Assert.Contains("RD$ 720", detail);
            screen.Do("quit");
        }

        [Fact]
        public async Task DeliveryTrackingShowsItsTimeline()
        {
            using var client = new HttpClient { BaseAddress = new Uri(app.ApiUrl) };
            // Signs in through the API as the second sample user to place a fresh delivery order
            // before the app opens.
            var session = await (await client.PostAsJsonAsync("api/account/login", new { Email = "jose.diaz@example.com", Password = "Clave123" })).Content.ReadFromJsonAsync<System.Text.Json.JsonElement>();
            // The access token from the login reply is sent as a bearer token on later requests.
            client.DefaultRequestHeaders.Add("Authorization", "bearer " + session.GetProperty("TokenInfo").GetProperty("Access_Token").GetString());
            // The order goes as one multipart field named Order holding its JSON: delivery to
            // address 1, one unit of product 110, cash payment.
            var placed = await client.PostAsync("api/orders", new MultipartFormDataContent { { new StringContent("{\"DeliveryMethod\":{\"IsDelivery\":true,\"AddressId\":1},\"Products\":[{\"Id\":110,\"Units\":1}],\"PaymentMethod\":{\"Type\":1,\"CashAmount\":5000}}"), "Order" } });
            // The order number is read from the first '#' followed by digits in the reply.
            string order = System.Text.RegularExpressions.Regex.Match(await placed.Content.ReadAsStringAsync(), "#(\\d+)").Groups[1].Value;

            var screen = app.StartSignedIn("jose.diaz@example.com");
            string tracking = OpenJoseOrder(screen, order);
            Assert.Contains("== DeliveryTimelinePage ==", tracking);
            Assert.Contains("Recibida", tracking);
            Assert.Contains("Av. Independencia 40", tracking);
            screen.Do("quit");
        }

        [Fact]
        public void PickupTrackingShowsBranchPinAndGoesToBranch()
        {
            var screen = app.StartSignedIn();
            string tracking = Tap(screen, screen.Show(), "Orden no. 5002");
            Assert.Contains("(mapa) Sucursal Naco", tracking);
            Assert.Contains("Estoy en el parqueo", tracking);
            // Console output is captured while tapping, because the map request is only printed,
            // not shown on screen.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            Tap(screen, tracking, "Ir a la sucursal");
            // Console output is restored before asserting so later output is not captured.
            Console.SetOut(console);
            Assert.Contains("[map] Sucursal Naco", printed.ToString());
            screen.Do("quit");
        }

        [Fact]
        public void HistoryOrderShowsALostConnectionThenReorders()
        {
            var screen = app.StartSignedIn();
            string history = Tap(screen, Tap(screen, screen.Show(), "user_x64"), "Historial de Compra");
            // The order request fails, so the tap shows the connection error.
            Assert.Contains("Error de conexión", app.Offline(screen, "/api/orders", "tap " + AppFixture.Line(history, "Orden No. 5001")));
            // Dismissing the error leaves the order detail on screen, used for the reorder taps.
            string detail = screen.Do("1");
            Assert.Contains("Error de conexión", app.Offline(screen, "/api/product", "tap " + AppFixture.Line(detail, "Ordenar Nuevamente")));
            screen.Do("1");
            // Reorder succeeds once the product requests work again.
            Assert.Contains("Listo", Tap(screen, detail, "Ordenar Nuevamente"));
            // Choosing the cart option from the reorder prompt opens the cart holding both
            // products of order 5001.
            string cart = screen.Do("Ir al Carrito");
            Assert.Contains("== CartPage ==", cart);
            Assert.Contains("Acetaminofén 500 mg 24 tabletas", cart);
            Assert.Contains("Vitamina C 1000 mg 30 tabletas", cart);
            screen.Do("quit");
        }

        [Fact]
        public void ParkingArrivalNeedsVehicleAndNotesThenShowsCodeAndAddsVehicle()
        {
            var screen = app.StartSignedIn("jose.diaz@example.com");
            string form = Tap(screen, OpenJoseOrder(screen, "4001"), "Estoy en el parqueo");
            // Submitting without notes gives the required-field error.
            Assert.Contains("El campo Notas de recogida es requerido.", Tap(screen, form, "Aceptar"));
            screen.Do("1");

            // This list entry opens a modal form for adding a new vehicle.
            string vehicle = screen.Do("pick " + AppFixture.Line(form, "[Lista]") + " Agregar vehículo de recogida...");
            Assert.Contains("PickupVehicleFormPage (modal)", vehicle);
            screen.Do("type " + AppFixture.Line(vehicle, "Marca:") + " Honda");
            screen.Do("type " + AppFixture.Line(vehicle, "Modelo:") + " Civic");
            screen.Do("type " + AppFixture.Line(vehicle, "Año:") + " 2020");
            screen.Do("type " + AppFixture.Line(vehicle, "Color:") + " Azul");
            form = Tap(screen, vehicle, "Aceptar");
            // The new vehicle becomes the selected one after the form closes.
            Assert.Contains("Seleccionar vehículo...: Honda Civic 2020 Azul", form);
            // A different existing vehicle is chosen, and this last choice is what gets saved.
            form = screen.Do("pick " + AppFixture.Line(form, "[Lista]") + " Kia Picanto 2021 Rojo");

            screen.Do("type " + AppFixture.Line(form, "Notas de recogida...") + " Frente a la puerta");
            string done = Tap(screen, form, "Aceptar");
            Assert.Contains("ParkingPickupDetailPage (modal)", done);
            // A six-digit code is shown once the arrival is saved.
            Assert.Matches("\\d{6}", done);
            Assert.Contains("Frente a la puerta", done);

            string tracking = Tap(screen, done, "Cerrar");
            // Once the arrival is saved, the parking button opens the pickup detail directly
            // instead of the form.
            Assert.Contains("ParkingPickupDetailPage (modal)", Tap(screen, tracking, "Estoy en el parqueo"));
            screen.Do("quit");

            // The order keeps the vehicle chosen last.
            screen = app.StartSignedIn("jose.diaz@example.com");
            // A new session shows the vehicle chosen last, not the one added.
            Assert.Contains("Kia Picanto 2021 Rojo", Tap(screen, OpenJoseOrder(screen, "4001"), "Estoy en el parqueo"));
            screen.Do("quit");
        }

        [Fact]
        public void SurveyOnNextStartNeedsAnAnswerThenSends()
        {
            // A signed-in session that ends is what makes the survey appear on the next start.
            app.StartSignedIn().Do("quit");
            var screen = Screen.Start("");
            // The first answer after start shows the survey modal.
            string survey = screen.Do("1");
            Assert.Contains("SurveyPage (modal)", survey);
            Assert.Contains("Debes responder al menos una pregunta para poder Enviar", Tap(screen, survey, "Enviar"));
            screen.Do("1");

            // Only one question is answered, with a thumbs-up, before sending.
            screen.Do("tap " + AppFixture.Line(survey, "ThumbUp"));
            screen.Do("type " + AppFixture.Line(survey, "Comentario") + " Todo bien");
            // The first send fails on the survey request; the second one succeeds.
            Assert.Contains("Error de conexión", app.Offline(screen, "/api/survey", "tap " + AppFixture.Line(survey, "Enviar")));
            screen.Do("1");
            Assert.Contains("SurveyConfirmationPage (modal)", Tap(screen, survey, "Enviar"));
            var confirmation = (SurveyConfirmationViewModel)Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext;
            // The summary is read from the view model's Html, since it does not appear in the
            // screen text: one of two questions answered, one positive.
            Assert.Contains("Respondió 1 de 2 preguntas (1 positivas)", confirmation.Html);
            screen.Do("quit");
        }

        [Fact]
        public void LoyaltyShowsBalanceAndLastInvoiceElseTheRewardsPage()
        {
            var screen = app.StartSignedIn();
            // The first sample user has loyalty data, so the page shows a balance and the last
            // invoice.
            string loyalty = Tap(screen, screen.Show(), "QuadeRix");
            Assert.Contains("== QuadeRixPage ==", loyalty);
            Assert.Contains("Balance:", loyalty);
            string invoice = Tap(screen, loyalty, "Última Factura");
            Assert.Contains("Vitamina C 1000 mg 30 tabletas", invoice);
            Assert.Contains("Total: RD$ 720.00", invoice);
            screen.Do("quit");

            screen = app.StartSignedIn("jose.diaz@example.com");
            // The second sample user has no loyalty data, so the same tap opens the rewards web
            // page instead.
            Assert.Contains("(web: https://loyalty.example/Paginas/Rewards.aspx)", Tap(screen, screen.Show(), "QuadeRix"));
            screen.Do("quit");
        }
    }
}
