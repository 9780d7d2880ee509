// Addresses from the profile page: the list (add, edit, delete) and the address form with its lookups.
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// Joining the "app" collection makes these tests share one AppFixture, and with it one running
    /// API server, with the other classes in that collection.
    /// </summary>
    [Collection("app")]
    public class AddressTests
    {
        private readonly AppFixture app;

        public AddressTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Starts from a screen that shows the user icon (home after StartSignedIn), opens the
        /// profile and then "Direcciones"; Line turns each label into the number that the tap
        /// command takes.
        /// </summary>
        private static string OpenAddresses(AndroidHost.Screen screen)
        {
            string profile = screen.Do("tap " + AppFixture.Line(screen.Show(), "user_x64"));
            return screen.Do("tap " + AppFixture.Line(profile, "Direcciones"));
        }

        // Fills the new-address form; returns the form before "Aceptar".
        private static string Fill(AndroidHost.Screen screen, string form, string name)
        {
            screen.Do("type " + AppFixture.Line(form, "Nombre Dirección") + " " + name);
            // Each lookup opens its own list, and picking an entry returns to the form; the field
            // numbers are still read from the first form text, so they must stay the same while
            // the fields fill.
            string lookup = screen.Do("tap " + AppFixture.Line(form, "Seleccionar Provincia"));
            screen.Do("tap " + AppFixture.Line(lookup, "Santiago"));
            // Municipio comes after Provincia because the form answers with an alert when no
            // province has been chosen yet.
            lookup = screen.Do("tap " + AppFixture.Line(form, "Seleccionar Municipio"));
            screen.Do("tap " + AppFixture.Line(lookup, "Santiago de los Caballeros"));
            lookup = screen.Do("tap " + AppFixture.Line(form, "Seleccionar Sector"));
            screen.Do("tap " + AppFixture.Line(lookup, "Los Jardines"));
            screen.Do("type " + AppFixture.Line(form, "Calle") + " Av. Las Palmas");
            screen.Do("type " + AppFixture.Line(form, "Número") + " 45");
            return screen.Do("type " + AppFixture.Line(form, "Teléfono") + " 8095550000");
        }

        [Fact]
        public void ListAddsAndDeletesAfterConfirmation()
        {
            var screen = app.StartSignedIn();
            string list = OpenAddresses(screen);
            Assert.Contains("[Fila] Casa · Calle Los Robles 12, Naco, Santo Domingo de Guzmán, Distrito Nacional", list);

            // A random suffix, for example "Oficina 4821", keeps this row apart from rows that
            // other tests or runs left on the same server.
            string name = "Oficina " + new System.Random().Next(1000, 9999);
            string form = Fill(screen, screen.Do("tap " + AppFixture.Line(list, "plus_iconx64")), name);
            list = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("[Fila] " + name + " · Av. Las Palmas 45, Los Jardines, Santiago de los Caballeros, Santiago", list);

            // Searching from the new name onward finds the "(imagen)" icon on this row, not one on
            // an earlier row.
            string trash = AppFixture.Line(list.Substring(list.IndexOf(name)), "(imagen)");
            // The first tap only asks for confirmation; answering "2" keeps the row, and after a
            // second tap "1" removes it.
            Assert.Contains("** Eliminar dirección **", screen.Do("tap " + trash));
            Assert.Contains(name, screen.Do("2"));
            screen.Do("tap " + trash);
            Assert.DoesNotContain(name, screen.Do("1"));
            screen.Do("quit");
        }

        [Fact]
        public void FormChecksFieldsAndLookupOrderThenSavesNewAndUpdated()
        {
            var screen = app.StartSignedIn();
            string form = screen.Do("tap " + AppFixture.Line(OpenAddresses(screen), "plus_iconx64"));
            // Asking for Municipio before Provincia gives an alert, which "1" closes before the
            // form is used again.
            Assert.Contains("Debe seleccionar la provincia", screen.Do("tap " + AppFixture.Line(form, "Seleccionar Municipio")));
            screen.Do("1");
            // On an empty form, one alert lists every missing field.
            string alert = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("El campo Nombre Dirección es requerido.", alert);
            Assert.Contains("Debe seleccionar Sector.", alert);
            Assert.Contains("El campo Teléfono es requerido.", alert);
            screen.Do("1");

            string name = "Trabajo " + new System.Random().Next(1000, 9999);
            form = Fill(screen, form, name);
            // The ten typed digits come back formatted as (809) 555-0000.
            Assert.Contains("Teléfono: (809) 555-0000", form);
            string list = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("[Fila] " + name + " · Av. Las Palmas 45", list);

            // Tapping the row reopens the form filled from the saved address.
            form = screen.Do("tap " + AppFixture.Line(list, "[Fila] " + name));
            Assert.Contains("Seleccionar Sector...: Los Jardines", form);
            screen.Do("type " + AppFixture.Line(form, "Número") + " 47");
            list = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("[Fila] " + name + " · Av. Las Palmas 47", list);
            // The old number is gone, which shows that the save replaced the row instead of adding
            // a second one.
            Assert.DoesNotContain("Av. Las Palmas 45", list);
            screen.Do("quit");
        }
    }
}
