// Alarms (L1, L2), push open (M6), push registration, analytics and the toast, through the host's screen and device commands.
using AndroidHost;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// The "app" collection gives these tests one shared AppFixture, and xUnit does not run tests
    /// in the same collection in parallel. That matters because Printed swaps the process-wide
    /// Console.Out.
    /// </summary>
    [Collection("app")]
    public class DeviceServicesTests
    {
        private readonly AppFixture app;

        /// <summary>
        /// xUnit passes in the shared collection fixture, so every test starts its own screen from
        /// the same app.
        /// </summary>
        public DeviceServicesTests(AppFixture app)
        {
            this.app = app;
        }

        // What the app prints outside the screen (log, toast, analytics, hub) while the action runs.
        private static string Printed(Func<string> action, out string screen)
        {
            // Console.Out belongs to the whole process, so the current writer is saved before the
            // swap and restored in finally, even when the action throws; otherwise later tests
            // would keep writing into this StringWriter.
            var old = Console.Out;
            var writer = new StringWriter();
            // The synchronized wrapper serializes writes, in case the app prints from another
            // thread while the action runs.
            Console.SetOut(TextWriter.Synchronized(writer));
            try
            {
                // The screen text goes back through the out parameter, so callers can check both
                // the page and the side output of one command.
                screen = action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return writer.ToString();
        }

        // From the home page: "Alarmed", "+", the form filled in, "Activar Alarma"; returns the toast and log printed on saving.
        private static string AddAlarm(Screen screen, string medicine, string every, string type, DateTime start, bool undefined)
        {
            // Fields are looked up in the form text captured right after tapping the plus icon;
            // Line finds the given text in a screen dump, and its result is the target of each
            // tap, type or pick.
            string form = screen.Do("tap " + AppFixture.Line(screen.Show(), "plus_iconx64"));
            screen.Do("type " + AppFixture.Line(form, "Medicamento") + " " + medicine);
            screen.Do("type " + AppFixture.Line(form, "###") + " " + every);
            screen.Do("pick " + AppFixture.Line(form, "Seleccione") + " " + type);
            // The date is sent as dd/MM/yyyy and the time as HH:mm, so the seconds of start are
            // never entered and are taken as zero.
            screen.Do("pick " + AppFixture.Line(form, "[Fecha]") + " " + start.ToString("dd/MM/yyyy"));
            screen.Do("pick " + AppFixture.Line(form, "[Hora]") + " " + start.ToString("HH:mm"));
            if (undefined)
            {
                // The switch tap re-renders the form, so form is replaced and "Activar Alarma" is
                // looked up in the new text.
                form = screen.Do("tap " + AppFixture.Line(form, "[Interruptor]"));
            }
            // Only the save tap runs inside Printed, so the result holds just what saving printed,
            // not the output of filling in the form.
            return Printed(() => screen.Do("tap " + AppFixture.Line(form, "Activar Alarma")), out _);
        }

        private static Screen AlarmList(AppFixture app)
        {
            var screen = app.Start();
            // The first screen is answered with "1" to reach the home page; the assert stops the
            // test early if the alarm list did not open.
            string home = screen.Do("1");
            Assert.Contains("== Alarmed ==", screen.Do("tap " + AppFixture.Line(home, "Alarmed")));
            return screen;
        }

        [Fact]
        public void AddedAlarmIsScheduledInItsMonthAndFiresItsReminder()
        {
            var screen = AlarmList(app);
            // Day 5 of next month at 08:30 is always after today, so the alarm is scheduled ahead
            // rather than in the past.
            var start = new DateTime(DateTime.Today.AddMonths(1).Year, DateTime.Today.AddMonths(1).Month, 5, 8, 30, 0);
            // A blank interval becomes 1.
            Assert.Contains("Toast: Alarma añadida", AddAlarm(screen, "Amoxicilina", "", "Horas", start, true));
            Assert.Contains("Amoxicilina", screen.Show());
            string alarms = screen.Do("alarms");
            // A blank interval with "Horas" must be listed as "every 1 h", with the start shown as
            // yyyy-MM-dd HH:mm:ss.
            Assert.Contains(start.ToString("yyyy-MM-dd HH:mm:ss") + ", every 1 h", alarms);

            // The fire target is the line of the alarm listing that holds the start time.
            screen.Do("fire " + AppFixture.Line(alarms, start.ToString("yyyy-MM-dd HH:mm:ss")));
            Assert.Contains("Amoxicilina: Cada 1 hora", screen.Do("notifications"));
            screen.Do("quit");
        }

        [Fact]
        public void DatedAlarmPastItsEndIsRemovedAndBootReschedulesTheOthers()
        {
            var screen = AlarmList(app);
            // Midnight today plus two months plus seven hours gives 07:00 two months ahead.
            var future = DateTime.Today.AddMonths(2).AddHours(7);
            // Loratadina starts at today's midnight with the switch left off, and this test
            // expects it to be removed once fired.
            AddAlarm(screen, "Loratadina", "2", "Días", DateTime.Today, false);
            AddAlarm(screen, "Omeprazol", "1", "Semanas", future, true);

            string alarms = screen.Do("alarms");
            // The ", every 2 d" suffix picks Loratadina's line; a listing line must match both its
            // start and its interval.
            screen.Do("fire " + AppFixture.Line(alarms, DateTime.Today.ToString("yyyy-MM-dd 00:00:00") + ", every 2 d"));
            alarms = screen.Do("alarms");
            Assert.DoesNotContain(DateTime.Today.ToString("yyyy-MM-dd 00:00:00") + ", every 2 d", alarms);
            // The listing is read again because the fire above changed it.
            screen.Do("fire " + AppFixture.Line(alarms, future.ToString("yyyy-MM-dd HH:mm:ss")));
            string posted = screen.Do("notifications");
            Assert.Contains("Loratadina: Cada 2 días", posted);
            Assert.Contains("Omeprazol: Cada 1 semana", posted);
            screen.Do("back");
            // Reopening the list from home shows the stored list, not just the schedule, has lost
            // Loratadina.
            string list = screen.Do("tap " + AppFixture.Line(screen.Show(), "Alarmed"));
            Assert.DoesNotContain("Loratadina", list);

            screen.Do("boot");
            // After "boot" the remaining weekly alarm is listed again, with one week shown as 7
            // days.
            Assert.Contains(future.ToString("yyyy-MM-dd HH:mm:ss") + ", every 7 d", screen.Do("alarms"));
            screen.Do("quit");
        }

        [Fact]
        public void DeletingAnAlarmRemovesThatOneAndCancelsIt()
        {
            var screen = AlarmList(app);
            var first = DateTime.Today.AddMonths(1).AddHours(10);
            var second = DateTime.Today.AddMonths(1).AddHours(11);
            AddAlarm(screen, "Paracetamol", "6", "Horas", first, true);
            AddAlarm(screen, "Ibuprofeno", "12", "Horas", second, true);

            string trash = (int.Parse(AppFixture.Line(screen.Show(), "Ibuprofeno")) + 2).ToString();
            screen.Do("tap " + trash);
            // The first delete is answered with "2" and the alarm stays; the second is answered
            // with "1" and removes it.
            Assert.Contains("Ibuprofeno", screen.Do("2"));
            screen.Do("tap " + trash);
            string list = screen.Do("1");
            Assert.DoesNotContain("Ibuprofeno", list);
            Assert.Contains("Paracetamol", list);
            // The schedule must lose only the deleted alarm's time and keep the other one.
            string alarms = screen.Do("alarms");
            Assert.DoesNotContain(second.ToString("yyyy-MM-dd HH:mm:ss"), alarms);
            Assert.Contains(first.ToString("yyyy-MM-dd HH:mm:ss"), alarms);
            screen.Do("quit");
        }

        [Fact]
        public void OpeningAReminderShowsItInTheApp()
        {
            var screen = AlarmList(app);
            // Tomorrow at 08:00 keeps the start ahead of now.
            var start = DateTime.Today.AddDays(1).AddHours(8);
            AddAlarm(screen, "Amoxicilina", "8", "Horas", start, true);
            screen.Do("fire " + AppFixture.Line(screen.Do("alarms"), start.ToString("yyyy-MM-dd HH:mm:ss")));
            string shown = screen.Do("open " + AppFixture.Line(screen.Do("notifications"), "Amoxicilina: Cada 8 horas"));
            // Opening the posted reminder shows a dialog with the medicine as its title and the
            // interval text as its body.
            Assert.Contains("** Amoxicilina **" + Environment.NewLine + "Cada 8 horas", shown);
            screen.Do("quit");
        }

        [Fact]
        public void OpeningAPushOpensItsLinkRunningOrCold()
        {
            var screen = app.Start();
            screen.Do("1");
            // Push text is title|body|link, separated by pipes.
            screen.Do("push Ofertas|Nuevas ofertas|carolapp://sales");
            screen.Do("push Sucursales|Nueva sucursal|carolapp://branches");
            string posted = screen.Do("notifications");
            // Opening the second push while the app is running follows its link to the branch
            // list, not the first push's link.
            Assert.Contains("== BranchListPage ==", screen.Do("open " + AppFixture.Line(posted, "Sucursales: Nueva sucursal")));
            screen.Do("quit");

            // A cold start with a link goes straight to the store page and its Ofertas entry.
            screen = app.Start("carolapp://sales");
            Assert.Contains("Ofertas", screen.Show());
            Assert.Contains("== StorePage ==", screen.Show());
            screen.Do("quit");
        }

        [Fact]
        public void NewTokenIsRegisteredForTheUserAndKeptAndSignOutResetsItsTags()
        {
            var screen = app.StartSignedIn();
            // OnNewToken is called on a new service instance, and only its output is captured.
            string printed = Printed(() => { new App2_2019.Droid.FirebaseService().OnNewToken("token-i10"); return ""; }, out _);
            // The registration is kept so the same RegistrationId can be checked again after
            // sign-out.
            var registration = App2_2019.App.Instance.HubRegistration;
            Assert.Equal("token-i10", registration.Token);
            Assert.Equal("u-1001", registration.RegistrationUserId);
            Assert.Contains("registration " + registration.RegistrationId + " tags [userId:u-1001]", printed);

            string profile = screen.Do("tap " + AppFixture.Line(screen.Show(), "user_x64"));
            screen.Do("tap " + AppFixture.Line(profile, "logout_iconx64"));
            // Logging out brings up a prompt; answering "1" confirms, and that answer's output
            // holds the re-tagging to default.
            printed = Printed(() => screen.Do("1"), out _);
            Assert.Contains("registration " + registration.RegistrationId + " tags [default]", printed);
            Assert.Equal("", App2_2019.App.Instance.HubRegistration.RegistrationUserId);
            screen.Do("quit");
        }

        [Fact]
        public void CartEventsReachAnalyticsAndTheToastPrints()
        {
            var screen = app.Start();
            string home = screen.Do("1");
            string store = screen.Do("tap " + AppFixture.Line(home, "Comprar"));
            string product = screen.Do("tap " + AppFixture.Line(store, "[Fila]"));
            // The screen after adding replaces product, so the cart icon is looked up on the page
            // as it is after the add.
            string printed = Printed(() => screen.Do("tap " + AppFixture.Line(product, "Agregar")), out product);
            Assert.Contains("Toast: Artículo añadido", printed);
            Assert.Contains("Analytics: add_to_cart {currency=DOP, items=", printed);

            printed = Printed(() => screen.Do("tap " + AppFixture.Line(product, "cart_x64")), out string cart);
            Assert.Contains("== CartPage ==", cart);
            Assert.Contains("Analytics: view_cart {currency=DOP, items=", printed);
            screen.Do("quit");
        }

        [Fact]
        public void PlacedOrderReachesAnalyticsWithItsValueAndPaymentType()
        {
            var screen = app.StartSignedIn();
            string product = screen.Do("tap " + AppFixture.Line(screen.Do("tap " + AppFixture.Line(screen.Show(), "Comprar")), "Ibuprofeno"));
            string cart = screen.Do("tap " + AppFixture.Line(screen.Do("tap " + AppFixture.Line(product, "Agregar")), "cart_x64"));
            string checkout = screen.Do("tap " + AppFixture.Line(screen.Do("tap " + AppFixture.Line(cart, "Continuar")), "Omitir"));
            checkout = screen.Do("tap " + AppFixture.Line(screen.Do("tap " + AppFixture.Line(checkout, "· Delivery")), "Casa"));
            checkout = screen.Do("tap " + AppFixture.Line(screen.Do("tap " + AppFixture.Line(checkout, "Método de Pago")), "Efectivo"));
            screen.Do("tap " + AppFixture.Line(checkout, "[Toque] Procesar Orden"));
            // The prompt after "Procesar Orden" is answered with 500, and only the output of that
            // answer is checked.
            string printed = Printed(() => screen.Do("500"), out string confirmation);
            Assert.Contains("OrderConfirmationPage (modal)", confirmation);
            // Cash ("Efectivo") must be reported as payment_type=1; tax and value are matched as
            // any decimal because they follow the product price.
            Assert.Matches(@"Analytics: purchase \{currency=DOP, payment_type=1, tax=[\d.]+, value=[\d.]+, items=", printed);
            screen.Do("quit");
        }
    }
}
