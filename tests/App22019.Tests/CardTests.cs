// Payment cards from the profile page: list, add (with the card tour), verify with the bank's code, delete.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// xUnit runs the classes of the "app" collection one at a time and gives them one shared
    /// AppFixture, so server data such as added cards carries over from test to test.
    /// </summary>
    [Collection("app")]
    public class CardTests
    {
        private readonly AppFixture app;

        public CardTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Taps the "user_x64" icon to reach the profile, then "Tarjetas" on the returned profile
        /// text. Each Line lookup uses the screen text just returned, because a tap changes what is
        /// shown.
        /// </summary>
        private static string OpenCards(AndroidHost.Screen screen)
        {
            string profile = screen.Do("tap " + AppFixture.Line(screen.Show(), "user_x64"));
            return screen.Do("tap " + AppFixture.Line(profile, "Tarjetas"));
        }

        private static string Fill(AndroidHost.Screen screen, string form, string number, string year)
        {
            screen.Do("type " + AppFixture.Line(form, "Nombre propietario") + " Maria Perez");
            // The form text is taken again after the card type is picked, and the later fields are
            // found on that text. The name is typed before the pick, on the text passed in.
            form = screen.Do("pick " + AppFixture.Line(form, "Tipo de tarjeta") + " Visa");
            screen.Do("type " + AppFixture.Line(form, "XXXX XXXX") + " " + number);
            screen.Do("pick " + AppFixture.Line(form, "Mes:") + " 12");
            screen.Do("type " + AppFixture.Line(form, "Año") + " " + year);
            return screen.Do("type " + AppFixture.Line(form, "CVV:") + " 456");
        }

        // Adds a card with a fresh number; returns its last four digits, the confirm page open.
        private static string AddCard(AndroidHost.Screen screen)
        {
            string list = OpenCards(screen);
            string form = screen.Do("tap " + AppFixture.Line(list, "plus_iconx64"));
            // The tour page comes only before a first add. On later adds the form opens directly
            // and this step is skipped.
            if (form.Contains("CreditCardNewFeaturesPage"))
            {
                form = screen.Do("tap " + AppFixture.Line(form, "Omitir"));
            }
            // "4000000" plus a nine-digit number from 100000000 to 999999998 gives sixteen digits.
            // Substring(12) below keeps the last four, so 4000000123456789 returns 6789.
            string number = "4000000" + new System.Random().Next(100000000, 999999999);
            form = Fill(screen, form, number, "2031");
            screen.Do("tap " + AppFixture.Line(form, "[Botón] Agregar"));
            return number.Substring(12);
        }

        [Fact]
        public void ListShowsMaskedNumbers()
        {
            var screen = app.StartSignedIn();
            string list = OpenCards(screen);
            Assert.Contains("== CreditCardListPage ==", list);
            Assert.Contains("xxxx xxxx xxxx 1111", list);
            Assert.DoesNotContain("4111111111111111", list);

            // Refreshes that come while the list still loads (pull-to-refresh, a delete) are dropped.
            MainThread.Current.Invoke(() =>
            {
                var cards = (CreditCardListViewModel)Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext;
                // The three calls run in one invocation on the main thread, so the second and
                // third arrive while the first load is still running.
                cards.RefreshList();
                cards.RefreshList();
                cards.RefreshList();
            });
            // Assert.Single fails when the card is missing and also when it is listed twice, which
            // is what an extra load would produce.
            Assert.Single(screen.Do("").Split('\n'), l => l.Contains("xxxx xxxx xxxx 1111"));
            screen.Do("quit");
        }

        [Fact]
        public void AddShowsTourOnceChecksNumberAndDateThenAsksForCode()
        {
            var screen = app.StartSignedIn();
            string list = OpenCards(screen);
            string tour = screen.Do("tap " + AppFixture.Line(list, "plus_iconx64"));
            Assert.Contains("CreditCardNewFeaturesPage (modal)", tour);
            string form = screen.Do("tap " + AppFixture.Line(tour, "Omitir"));
            Assert.Contains("(opciones: Visa | MasterCard | American Express)", form);

            // A bad number and a past year together make one alert report both errors.
            form = Fill(screen, form, "5111111111111111", "2020");
            string alert = screen.Do("tap " + AppFixture.Line(form, "[Botón] Agregar"));
            Assert.Contains("El campo Número de Tarjeta no es válido.", alert);
            Assert.Contains("La fecha de vencimiento no puede ser menor a la fecha actual", alert);
            form = screen.Do("1");

            // Thirteen fixed digits and three from 100 to 998 make a sixteen-digit number that
            // changes from run to run.
            screen.Do("type " + AppFixture.Line(form, "XXXX XXXX") + " 4222222222222" + new System.Random().Next(100, 999));
            form = screen.Do("type " + AppFixture.Line(form, "Año") + " 2031");
            string confirm = screen.Do("tap " + AppFixture.Line(form, "[Botón] Agregar"));
            Assert.Contains("ConfirmCreditCardPage (modal)", confirm);

            list = screen.Do("back");
            Assert.Contains("Pendiente verificación", list);
            // A second "+" must open the form directly, so the tour is shown only once.
            Assert.Contains("AddCreditCardPage", screen.Do("tap " + AppFixture.Line(list, "plus_iconx64")));
            screen.Do("quit");
        }

        [Fact]
        public void VerifyRejectsWrongCodeAndAcceptsNewOne()
        {
            var screen = app.StartSignedIn();
            string last4 = AddCard(screen);
            // AddCard leaves the confirm page open. Its text is kept and reused after each alert
            // to find the code field and the buttons.
            string confirm = screen.Show();

            screen.Do("type " + AppFixture.Line(confirm, "Ej. 125") + " 999");
            string alert = screen.Do("tap " + AppFixture.Line(confirm, "[Botón] Verificar"));
            Assert.Contains("** Confirmar tarjeta **", alert);
            Assert.Contains("El código de validación no es correcto.", alert);
            screen.Do("1");

            // The watch on server output is set before the new code is requested and read only
            // afterwards. The code is the text after the first ": ", so a line ending "terminada
            // en 6789: 307" gives 307.
            var sent = app.ServerLine("terminada en " + last4 + ":");
            Assert.Contains("Especifique su cvv", screen.Do("tap " + AppFixture.Line(confirm, "Solicitar nuevo código")));
            // 456 is the CVV typed in Fill. A wrong CVV would not bring the "Código de
            // verificación" alert.
            Assert.Contains("** Código de verificación **", screen.Do("456"));
            screen.Do("1");
            string code = sent().Split(": ")[1];

            screen.Do("type " + AppFixture.Line(confirm, "Ej. 125") + " " + code);
            string list = screen.Do("tap " + AppFixture.Line(confirm, "[Botón] Verificar"));
            Assert.Contains("xxxx xxxx xxxx " + last4, list);
            // Only the text from this card onward is checked, so another card still pending above
            // it does not fail the test.
            Assert.DoesNotContain("Pendiente verificación", list.Substring(list.IndexOf(last4)));
            screen.Do("quit");
        }

        [Fact]
        public void DeleteAsksFirst()
        {
            var screen = app.StartSignedIn();
            string last4 = AddCard(screen);
            string list = screen.Do("back");
            // The search starts at this card's row, so the first "(imagen) c-" line found is this
            // card's own trash icon.
            string trash = AppFixture.Line(list.Substring(list.IndexOf("xxxx xxxx xxxx " + last4)), "(imagen) c-");

            Assert.Contains("** Eliminar Tarjeta **", screen.Do("tap " + trash));
            // Option 2 of the delete alert keeps the card. Option 1, on the second tap, removes
            // it.
            Assert.Contains(last4, screen.Do("2"));
            screen.Do("tap " + trash);
            Assert.DoesNotContain(last4, screen.Do("1"));
            screen.Do("quit");
        }
    }
}
