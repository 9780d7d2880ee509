// Account jobs run through the host's screen: sign in, Facebook sign-in, register, forgot and change password, edit profile, sign out.
using System.Net.Http.Json;
using AndroidHost;
using App2_2019.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace App22019.Tests
{
    /// <summary>
    /// Drives the app's account screens through text commands and checks the text each step
    /// returns. A Screen comes from the shared fixture (signed out or signed in) or from
    /// Screen.Start. Each command returns the new screen text, and later steps read their targets
    /// from that text. Tests that change a password or profile first create a user of their own
    /// through the web API. Every test ends by sending "quit" to the screen it started, and the
    /// restart checks start a second Screen to see what survives a new launch.
    /// </summary>
    [Collection("app")]
    public class AccountTests
    {
        /// <summary>
        /// xUnit gives every test class in the "app" collection the same AppFixture instance and
        /// does not run those classes in parallel, so the fixture's host and API are shared state.
        /// </summary>
        private readonly AppFixture app;

        public AccountTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Both helpers build the target from screen text captured earlier, not from the screen at
        /// the time of the call, so one captured form can serve several commands. They return
        /// whatever text the command produces.
        /// </summary>
        private static string Tap(Screen screen, string screenText, string text)
        {
            return screen.Do("tap " + AppFixture.Line(screenText, text));
        }

        private static string Type(Screen screen, string screenText, string field, string value)
        {
            return screen.Do("type " + AppFixture.Line(screenText, field) + " " + value);
        }

        // A user of its own on the web API, so that changing it leaves the sample user as it is.
        private string NewUser()
        {
            string email = "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            using var client = new HttpClient();
            // .Result blocks until the API answers, and EnsureSuccessStatusCode throws on any
            // non-success status, so a failed registration fails the test before the address is
            // used.
            client.PostAsJsonAsync(app.ApiUrl + "api/account/register", new { Email = email, Password = "Clave123", FirstName = "Pedro", LastName = "Núñez", HomePhoneNumber = "8095550101", CellPhoneNumber = "8295550101" }).Result.EnsureSuccessStatusCode();
            return email;
        }

        /// <summary>
        /// This only works where the current screen offers the user_x64 target. The tests call it
        /// from the home screen.
        /// </summary>
        private static string Profile(Screen screen)
        {
            string home = screen.Show();
            return Tap(screen, home, "user_x64");
        }

        [Fact]
        public void SignInRefusesWrongPasswordAndStaysSignedInOnNextStart()
        {
            var screen = app.Start();
            // The reply to "1" is used as the home screen, and tapping user_x64 there while signed
            // out gives the login form.
            string login = Tap(screen, screen.Do("1"), "user_x64");
            Type(screen, login, "Email", "maria.perez@example.com");
            Type(screen, login, "Contraseña", "Clave999");
            Assert.Contains("Usuario o contraseña incorrectos.", Tap(screen, login, "Iniciar Sesión"));
            // "1" is sent after the error and before retyping. Only the password is typed again,
            // because the email typed earlier is still expected in the form.
            screen.Do("1");
            Type(screen, login, "Contraseña", "Clave123");
            Assert.Contains("== HomePage ==", Tap(screen, login, "Iniciar Sesión"));
            screen.Do("quit");

            // A second Screen started directly, not through the fixture, checks that the signed-in
            // user is greeted on the next launch.
            var again = Screen.Start("");
            Assert.Contains("Bienvenido, María,", again.Show());
            again.Do("quit");
        }

        [Fact]
        public void FacebookSignInReportsErrorsRegistersUnknownAccountsAndSignsInKnownOnes()
        {
            var screen = app.Start();
            string login = Tap(screen, screen.Do("1"), "user_x64");
            Assert.Contains("** Facebook **", Tap(screen, login, "Continuar con Facebook"));
            // An empty answer to the Facebook prompt ends in the authentication error, not in a
            // sign-in.
            Assert.Contains("Authentication failed: no se indicó la cuenta de Facebook", screen.Do(""));
            screen.Do("1");

            Tap(screen, login, "Continuar con Facebook");
            // An account the API does not know opens the create-profile modal, filled in from the
            // Facebook data.
            string create = screen.Do("fb-ana");
            Assert.Contains("CreateProfilePage (modal)", create);
            Assert.Contains("Confirmar Email: ana.gomez@example.com", create);
            Assert.Contains("Nombres: Ana", create);
            screen.Do("back");

            Tap(screen, login, "Continuar con Facebook");
            // A known account skips that modal and goes straight to the home screen.
            Assert.Contains("== HomePage ==", screen.Do("fb-maria"));
            Assert.Contains("María Pérez", Profile(screen));
            screen.Do("quit");
        }

        [Fact]
        public void RegisterChecksFieldsAndLookupsThenSignsInOnAFreshHome()
        {
            // The address is made here and not through NewUser, because this test registers the
            // user through the form itself.
            string email = "r" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var screen = app.Start();
            string form = Tap(screen, Tap(screen, screen.Do("1"), "user_x64"), "QUIERO REGISTRARME");
            Type(screen, form, "[Campo] Email", email);
            Type(screen, form, "Confirmar Email", "otro@example.com");
            Type(screen, form, "Nombres", "Luis");
            Type(screen, form, "Apellido", "Marte");
            Type(screen, form, "[Campo] Contraseña", "Secreto1");
            Type(screen, form, "Repetir Contraseña", "Secreto1");
            Type(screen, form, "Teléfono", "8095550000");
            Assert.Contains("Los campos Email y Confirmar Email no coinciden", Tap(screen, form, "Continuar"));
            screen.Do("1");
            // Only the mismatched field is retyped. The other values typed on the form are
            // expected to stay.
            Type(screen, form, "Confirmar Email", email);

            string address = Tap(screen, form, "Continuar");
            // Choosing the municipality before the province is refused.
            Assert.Contains("Debe seleccionar la provincia", Tap(screen, address, "Municipio"));
            screen.Do("1");
            // Each inner Tap opens a list from the address page, and the outer Tap picks an entry
            // from that list.
            Tap(screen, Tap(screen, address, "Provincia"), "Distrito Nacional");
            Tap(screen, Tap(screen, address, "Municipio"), "Santo Domingo de Guzmán");
            Tap(screen, Tap(screen, address, "Sector"), "Naco");
            Type(screen, address, "Código Postal", "10101");
            Type(screen, address, "Línea 1", "Calle El Conde 10");
            Type(screen, address, "Línea 2", "Apto 2");
            Assert.Contains("Bienvenido, Luis,", Tap(screen, address, "Guardar"));
            Assert.Contains("== HomePage ==", screen.Do("1"));
            screen.Do("quit");
        }

        [Fact]
        public void ForgotPasswordNeedsAValidEmailThenSendsTheMail()
        {
            var screen = app.Start();
            string forgot = Tap(screen, Tap(screen, screen.Do("1"), "user_x64"), "OLVIDÉ MI CONTRASEÑA");
            // An invalid address such as "maria" leaves the reset button disabled as soon as it is
            // typed, before any tap.
            Assert.Contains("Restablecer Contraseña (desactivado)", Type(screen, forgot, "Email", "maria"));
            Type(screen, forgot, "Email", NewUser());
            Assert.Contains("Correo enviado satisfactoriamente.", Tap(screen, forgot, "Restablecer Contraseña"));
            Assert.Contains("LoginPage (modal)", screen.Do("1"));
            screen.Do("quit");
        }

        [Fact]
        public void ChangePasswordNeedsMatchingPasswordsAndTheNewOneSignsIn()
        {
            string email = NewUser();
            var screen = app.StartSignedIn(email, "Clave123");
            string change = Tap(screen, Profile(screen), "Cambiar Contraseña");
            Type(screen, change, "[Campo] Nueva Contraseña", "Nueva456");
            Type(screen, change, "Confirmar Nueva Contraseña", "Nueva789");
            Assert.Contains("Las contraseñas no coinciden.", Tap(screen, change, "[Botón] Cambiar Contraseña"));
            screen.Do("1");
            Type(screen, change, "Confirmar Nueva Contraseña", "Nueva456");
            Assert.Contains("Contraseña actualizada correctamente.", Tap(screen, change, "[Botón] Cambiar Contraseña"));
            Assert.Contains("== ProfilePage ==", screen.Do("1"));
            screen.Do("quit");

            // A fresh start signed in with the new password shows that the change was saved by the
            // API and not only on screen.
            screen = app.StartSignedIn(email, "Nueva456");
            Assert.Contains("== ProfilePage ==", Profile(screen));
            screen.Do("quit");
        }

        [Fact]
        public void EditProfileChecksThePhoneAndSavesTheChanges()
        {
            var screen = app.StartSignedIn(NewUser(), "Clave123");
            string edit = Tap(screen, Profile(screen), "Editar Perfil");
            Assert.Contains("Nombres: Pedro", edit);
            Type(screen, edit, "[Campo] Teléfono", "abc");
            Assert.Contains("El campo Teléfono no es un número de teléfono válido.", Tap(screen, edit, "Guardar"));
            screen.Do("1");
            Type(screen, edit, "[Campo] Teléfono", "8095559999");
            Type(screen, edit, "Nombres", "Pablo");
            string profile = Tap(screen, edit, "Guardar");
            Assert.Contains("== ProfilePage ==", profile);

            edit = Tap(screen, profile, "Editar Perfil");
            Assert.Contains("Nombres: Pablo", edit);
            // The ten digits typed earlier come back grouped 3-3-4 with the area code in brackets.
            Assert.Contains("Teléfono: (809) 555-9999", edit);

            // Taps while the save runs save once and go back one page.
            MainThread.Current.Invoke(() =>
            {
                // The top page of the navigation stack must be the edit page here. The cast throws
                // if its BindingContext is not a UserProfileViewModel. All three calls run in one
                // synchronous block on the main thread.
                var save = ((UserProfileViewModel)Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext).SaveCommand;
                save.Execute(null);
                save.Execute(null);
                save.Execute(null);
            });
            // An empty command only reads the result, which must be one ProfilePage and not an
            // error or a page further back.
            Assert.Contains("== ProfilePage ==", screen.Do(""));
            screen.Do("quit");
        }

        [Fact]
        public void SignOutAsksFirstThenClearsTheSessionAndFacebook()
        {
            var screen = app.StartSignedIn();
            string profile = Profile(screen);
            Assert.Contains("¿Desea cerrar la sesión?", Tap(screen, profile, "logout_iconx64"));
            // Cancelling leaves the session open and stays on the profile.
            Assert.Contains("== ProfilePage ==", screen.Do("Cancelar"));

            // Console output is captured so that the Facebook sign-out message can be checked. The
            // finally block puts the old writer back even if an assertion throws, so later tests
            // still print normally.
            var printed = new StringWriter();
            var console = Console.Out;
            Console.SetOut(printed);
            try
            {
                Tap(screen, profile, "logout_iconx64");
                Assert.Contains("== HomePage ==", screen.Do("Aceptar"));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Facebook: sesión cerrada", printed.ToString());
            // After sign-out, the user icon leads to the login modal again.
            Assert.Contains("LoginPage (modal)", Profile(screen));
            screen.Do("quit");

            var again = Screen.Start("");
            // On a new launch no greeting for the former user appears.
            Assert.DoesNotContain("María", again.Show());
            again.Do("quit");
        }
    }
}
