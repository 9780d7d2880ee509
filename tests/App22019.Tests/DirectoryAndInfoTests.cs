// Health directory, branches, about and contact, links, start-up popups and Ayudamed (jobs H1-H2, B1-B2, M1-M3, Y1).
using AndroidHost;
using App2_2019.ViewModels.Interfaces;
using Xamarin.Forms;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// This class shares the "app" collection, so Device's swap of Console.Out cannot overlap with
    /// the other class's captures.
    /// </summary>
    [Collection("app")]
    public class DirectoryAndInfoTests
    {
        private readonly AppFixture app;

        public DirectoryAndInfoTests(AppFixture app)
        {
            this.app = app;
        }

        // What the device printed (dialer, map, launcher) while the command ran.
        private static string Device(Screen screen, string command)
        {
            // Device captures the dialer, map and launcher lines. It saves Console.Out and
            // restores it in finally, just as Printed does.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                screen.Do(command);
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>
        /// The text is looked up in the screen text passed in, not the live screen, so callers must
        /// pass the dump that is currently shown.
        /// </summary>
        private static string Tap(Screen screen, string screenText, string text)
        {
            return screen.Do("tap " + AppFixture.Line(screenText, text));
        }

        private Screen StartHome(out string home)
        {
            var screen = app.Start();
            // The first screen is answered with "1" to reach home, and that home text comes back
            // for later lookups.
            home = screen.Do("1");
            return screen;
        }

        [Fact]
        public void H1_FilterListsDoctorsAndNoMatchShowsMessage()
        {
            var screen = StartHome(out string home);
            string filter = Tap(screen, home, "Directorio Medico");
            Assert.Contains("HealthProviderFilterPage (modal)", filter);

            screen.Do("pick " + AppFixture.Line(filter, "Especialidad") + " Pediatría");
            string list = Tap(screen, filter, "VER RESULTADOS");
            Assert.Contains("== HealthProviderListPage ==", list);
            Assert.Contains("[Fila] Dra. Laura Méndez", list);
            // The Pediatría filter must leave out the clinic, which is not in that specialty.
            Assert.DoesNotContain("Clínica Central", list);

            // The filter icon reopens the filter page, which is then searched with text that
            // matches nothing.
            filter = Tap(screen, list, "filter_iconX64");
            screen.Do("type " + AppFixture.Line(filter, "Buscar...") + " zzz");
            string error = Tap(screen, filter, "VER RESULTADOS");
            Assert.Contains("No se encontró ningún resultado", error);
            screen.Do("quit");
        }

        [Fact]
        public void H1_SearchRunsAgainAfterOneFailedOnTheNetwork()
        {
            var screen = StartHome(out string home);
            string filter = Tap(screen, home, "Directorio Medico");
            // Offline runs the tap while requests to "/Doctors" fail, and it returns what the
            // screen showed then.
            string error = app.Offline(screen, "/Doctors", "tap " + AppFixture.Line(filter, "VER RESULTADOS"));
            Assert.Contains("** Error **", error);
            screen.Do("1");
            // After "1" dismisses the error, the earlier filter text is reused, and the same
            // search now succeeds.
            Assert.Contains("[Fila] Dra. Laura Méndez", Tap(screen, filter, "VER RESULTADOS"));
            screen.Do("quit");
        }

        [Fact]
        public void H2_ProviderPhoneOpensDialerAndAddressOpensMap()
        {
            var screen = StartHome(out string home);
            string filter = Tap(screen, home, "Directorio Medico");
            // The checkbox is ticked before searching; unlike the Pediatría search in H1, this
            // list includes Clínica Central.
            screen.Do("tap " + AppFixture.Line(filter, "[Casilla]"));
            string list = Tap(screen, filter, "VER RESULTADOS");
            string detail = Tap(screen, list, "Clínica Central");

            Assert.Contains("[dialer] 8095553001", Device(screen, "tap " + AppFixture.Line(detail, "Telefono")));
            Assert.Contains("[map] Clínica Central", Device(screen, "tap " + AppFixture.Line(detail, "Dirección")));
            screen.Do("quit");
        }

        [Fact]
        public void B1_BranchesSearchByNameAndMapPinsEach()
        {
            var screen = StartHome(out string home);
            string branches = Tap(screen, home, "Sucursales");
            // Each line holding "[Fila] Sucursal" counts once; the \r left by the '\n' split does
            // not affect Contains.
            Assert.Equal(4, branches.Split('\n').Count(l => l.Contains("[Fila] Sucursal")));

            string map = Tap(screen, branches, "GPS.png");
            Assert.Equal(4, map.Split('\n').Count(l => l.Contains("(mapa) Sucursal")));

            branches = screen.Do("back");
            // Typing filters the list without another tap, and the lowercase "santiago" still
            // finds "Santiago Centro".
            string found = screen.Do("type " + AppFixture.Line(branches, "Buscar sucursal") + " santiago");
            Assert.Contains("[Fila] Sucursal Santiago Centro", found);
            Assert.DoesNotContain("Sucursal Naco", found);
            screen.Do("quit");
        }

        [Fact]
        public void B2_BranchDetailOpensMapAndDialer()
        {
            var screen = StartHome(out string home);
            string branches = Tap(screen, home, "Sucursales");
            string detail = Tap(screen, branches, "Sucursal Naco");
            Assert.Contains("== BranchDetailPage ==", detail);

            // Tapping the address line opens the map with the branch name and its coordinates.
            Assert.Contains("[map] Sucursal Naco 18.4768,-69.9267", Device(screen, "tap " + AppFixture.Line(detail, "Av. Tiradentes")));
            Assert.Contains("[dialer] 8095550101", Device(screen, "tap " + AppFixture.Line(detail, "8095550101")));
            screen.Do("quit");
        }

        [Fact]
        public void M1_AboutDialsAndContactChecksEmailThenSends()
        {
            var screen = StartHome(out string home);
            string about = Tap(screen, home, "info_x64");
            Assert.Contains("[dialer] (809) 555-0100", Device(screen, "tap " + AppFixture.Line(about, "Tel.:")));
            Assert.Contains("[launcher] https://www.sampleshop.example/", Device(screen, "tap " + AppFixture.Line(about, "Website:")));

            string contact = Tap(screen, about, "Contáctanos");
            screen.Do("type " + AppFixture.Line(contact, "Nombre") + " Ana Gómez");
            screen.Do("pick " + AppFixture.Line(contact, "Tipo Contacto") + " Sugerencia");
            screen.Do("type " + AppFixture.Line(contact, "Email") + " ana@correo");
            screen.Do("type " + AppFixture.Line(contact, "Teléfono") + " 8095551234");
            screen.Do("type " + AppFixture.Line(contact, "Mensaje") + " Buen servicio");
            // An email with no dot after the @ is rejected with a message, and nothing is sent.
            Assert.Contains("no es un correo electrónico válido", Tap(screen, contact, "Enviar"));

            screen.Do("1");
            // After "1" dismisses the message, only the email is typed again; the other fields
            // keep their values.
            screen.Do("type " + AppFixture.Line(contact, "Email") + " ana@correo.com");
            string sent = Tap(screen, contact, "Enviar");
            Assert.Contains("** Listo! **", sent);
            // Dismissing the success dialog returns to the about page.
            Assert.Contains("== AboutUsPage ==", screen.Do("1"));
            screen.Do("quit");
        }

        [Fact]
        public void HomeMenuLeavesOutAnOptionItCannotBuildAndShowsTheRest()
        {
            var screen = StartHome(out string home);
            // The server also lists "Mis compras" (PurchaseHistoryCommand, no constructor for menu parameters).
            Assert.DoesNotContain("Mis compras", home);
            Assert.Contains("[Toque] Ayudamed", home);
            Assert.Contains("[Toque] Belleza", home);
            screen.Do("quit");
        }

        [Fact]
        public void M2_LinksOpenPagesOrLauncherAndUnknownHostIsAnError()
        {
            var screen = StartHome(out string home);
            Assert.Contains("[launcher] https://www.instagram.com/sampleshop/", Device(screen, "tap " + AppFixture.Line(home, "instagram")));
            // A link in the home text opens the store page with Ofertas as its first entry.
            Assert.Contains("== StorePage ==\n1. Ofertas", Tap(screen, home, "carolapp://sales"));
            screen.Do("quit");

            // An unknown carolapp host (here from a push url at start) shows an error instead of ending the app.
            screen = app.Start("carolapp://nada");
            string shown = screen.Show();
            // Up to three "1" answers dismiss whatever dialogs come before home, and all texts are
            // added together so the error is found on whichever screen showed it.
            for (int i = 0; i < 3 && !shown.Contains("== HomePage =="); i++)
            {
                shown += screen.Do("1");
            }
            Assert.Contains("** Error **", shown);
            Assert.Contains("== HomePage ==", shown);
            screen.Do("quit");
        }

        // A phone with an older build of the app installed.
        private class OlderBuild : IVersionInfo
        {
            /// <summary>
            /// A version of "0.9" stands for the older build that the app should offer to update.
            /// </summary>
            public string GetVersionNumber() => "0.9";
        }

        [Fact]
        public void M3_WelcomeOnFirstAppearanceAndOlderBuildIsOfferedTheUpdate()
        {
            var screen = app.Start();
            Assert.Contains("** TelbelorApp **", screen.Show());
            string home = screen.Do("1");
            Tap(screen, home, "info_x64");
            Assert.Contains("== HomePage ==", screen.Do("back"));
            screen.Do("quit");

            // Registering replaces the version service for the starts below; finally puts back
            // VersionInfo so that later tests in the collection do not get the update offer.
            DependencyService.Register<IVersionInfo, OlderBuild>();
            try
            {
                // The welcome and the version answers may come in either order.
                screen = app.Start();
                // If the first screen already shows the "Si" option it is used; otherwise the
                // welcome is dismissed with "1" first.
                string update = screen.Show().Contains(") Si") ? screen.Show() : screen.Do("1");
                Assert.Contains(") Si", update);
                // Answering "Si" opens the update page through the launcher.
                Assert.Contains("[launcher] https://tienda.shop.example/app", Device(screen, "Si"));
                screen.Do("quit");
            }
            finally
            {
                DependencyService.Register<IVersionInfo, App2_2019.Droid.VersionInfo>();
            }
        }

        [Fact]
        public void Y1_AyudamedOpensItsWebPage()
        {
            var screen = StartHome(out string home);
            // Ayudamed opens the in-app web page titled Ayudamed, with its address shown as web
            // content.
            string web = Tap(screen, home, "Ayudamed");
            Assert.Contains("== WebContainerPage ==", web);
            Assert.Contains("1. Ayudamed", web);
            Assert.Contains("(web: https://ayudamed.example/)", web);
            screen.Do("quit");
        }
    }
}
