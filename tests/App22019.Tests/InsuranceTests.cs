// Insurances from the profile page: list, add or edit with the two photos, delete.
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace App22019.Tests
{
    [Collection("app")]
    public class InsuranceTests
    {
        /// <summary>
        /// Shared fixture that starts the app for each test; tests in the "app" collection share
        /// this one instance and do not run in parallel with each other.
        /// </summary>
        private readonly AppFixture app;

        public InsuranceTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Taps the user icon on whatever screen is showing, then the Seguros entry on the profile
        /// it leads to, and returns the rendered insurance list, so the current screen must show
        /// the user icon.
        /// </summary>
        private static string OpenInsurances(AndroidHost.Screen screen)
        {
            string profile = screen.Do("tap " + AppFixture.Line(screen.Show(), "user_x64"));
            return screen.Do("tap " + AppFixture.Line(profile, "Seguros"));
        }

        /// <summary>
        /// Fills both photo slots from one temporary file holding a few bytes; the gallery tap must
        /// first show a prompt asking for a photo, and the photo command then answers it.
        /// </summary>
        private static string Photos(AndroidHost.Screen screen, string form)
        {
            string photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            Assert.Contains("espera una foto", screen.Do("tap " + AppFixture.Line(form, "Galería")));
            screen.Do("photo " + photo);
            // The camera entry is looked up in the form text captured before the gallery photo,
            // taking the last line that mentions it, and only the text before that line's first
            // period is used as the tap target.
            string camera = form.Split('\n').Last(l => l.Contains("Cámara"));
            screen.Do("tap " + camera.Substring(0, camera.IndexOf('.')).Trim());
            return screen.Do("photo " + photo);
        }

        // Adds an insurance with a fresh membership and returns the list and the membership.
        private static (string, string) Add(AndroidHost.Screen screen, string document)
        {
            // Each call opens the list again from the current screen, so it works right after
            // sign-in or from a later page that still shows the user icon.
            string form = screen.Do("tap " + AppFixture.Line(OpenInsurances(screen), "plus_iconx64"));
            // Gives a value from 100000 to 999998, so rows added in earlier tests or runs sharing
            // the fixture can be told apart by membership.
            string membership = "AF-" + new System.Random().Next(100000, 999999);
            screen.Do("type " + AppFixture.Line(form, "Número de Afiliado") + " " + membership);
            screen.Do("type " + AppFixture.Line(form, "Cédula") + " " + document);
            form = screen.Do("pick " + AppFixture.Line(form, "Seleccione...") + " Aseguradora Vida Sana");
            form = Photos(screen, form);
            // Returns whatever Aceptar leads to: the list when the form is valid, or the
            // validation alert when it is not, as the tests below rely on.
            return (screen.Do("tap " + AppFixture.Line(form, "Aceptar")), membership);
        }

        [Fact]
        public void ListShowsDocumentAndInsurer()
        {
            var screen = app.StartSignedIn();
            string list = OpenInsurances(screen);
            Assert.Contains("== InsuranceListPage ==", list);
            Assert.Contains("[Fila] 001-1234567-8 · Seguros Salud Plus", list);

            // Refreshes that come while the list still loads (pull-to-refresh, a delete) are dropped.
            MainThread.Current.Invoke(() =>
            {
                // Runs on the main thread because it reads the navigation stack and calls the view
                // model of the top page directly.
                var insurances = (InsuranceListViewModel)Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext;
                insurances.RefreshList();
                insurances.RefreshList();
                insurances.RefreshList();
            });
            // An empty command only renders the screen again; exactly one matching row must
            // remain, so the three extra refreshes must not add duplicate rows.
            Assert.Single(screen.Do("").Split('\n'), l => l.Contains("[Fila] 001-1234567-8 · Seguros Salud Plus"));
            screen.Do("quit");
        }

        [Fact]
        public void AddChecksDocumentThenSavesWithPhotos()
        {
            var screen = app.StartSignedIn();
            // Seven digits fail the document check, so the returned text is the alert and not the
            // list.
            var (alert, membership) = Add(screen, "0011234");
            Assert.Contains("El campo Cédula no es válido.", alert);
            // Answering the alert with option 1 leaves the form on screen with its fields and
            // photos still filled.
            string form = screen.Do("1");

            // Eleven digits pass, and the list shows them grouped 3-7-1: 00298765432 becomes
            // 002-9876543-2.
            screen.Do("type " + AppFixture.Line(form, "Cédula") + " 00298765432");
            string list = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("[Fila] 002-9876543-2 · Aseguradora Vida Sana", list);
            Assert.Contains("(imagen) " + membership, list);

            // Tapping the row opens the same form in edit mode, filled with the stored membership.
            form = screen.Do("tap " + AppFixture.Line(list, "002-9876543-2"));
            Assert.Contains("Editar Seguro", form);
            Assert.Contains("Número de Afiliado: " + membership, form);
            form = screen.Do("pick " + AppFixture.Line(form, "Seleccione...") + " Plan Médico Nacional");
            form = Photos(screen, form);
            list = screen.Do("tap " + AppFixture.Line(form, "Aceptar"));
            Assert.Contains("[Fila] 002-9876543-2 · Plan Médico Nacional", list);
            screen.Do("quit");
        }

        [Fact]
        public void DeleteAsksFirst()
        {
            var screen = app.StartSignedIn();
            var (list, membership) = Add(screen, "00311122233");
            // The row line with the image marker and this membership is the control that starts a
            // delete.
            string trash = AppFixture.Line(list, "(imagen) " + membership);

            Assert.Contains("** Eliminar Seguro **", screen.Do("tap " + trash));
            // Option 2 dismisses the confirmation and the row stays.
            Assert.Contains(membership, screen.Do("2"));
            screen.Do("tap " + trash);
            // Tapping again and choosing option 1 confirms, so the membership is gone from the
            // list.
            Assert.DoesNotContain(membership, screen.Do("1"));
            screen.Do("quit");
        }
    }
}
