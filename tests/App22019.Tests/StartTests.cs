// The start: Android launches the head, the Forms App shows HomePage with the server's menu.
using Xunit;

namespace App22019.Tests
{
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void StartShowsHomeWithMenuAndUserIconOpensLogin()
        {
            var screen = app.Start();
            // Before any command the screen shows the welcome message, and "1" closes it to reveal
            // HomePage with the first of three slides.
            string home = screen.Show();
            Assert.Contains("Bienvenido", home);

            home = screen.Do("1");
            Assert.Contains("== HomePage ==", home);
            Assert.Contains("Comprar", home);
            Assert.Contains("[Deslizar] 1 de 3", home);

            string login = screen.Do("tap " + AppFixture.Line(home, "user_x64"));
            // Login opens as a modal page with its sign-in button disabled at first, and back
            // returns to HomePage.
            Assert.Contains("LoginPage (modal)", login);
            Assert.Contains("Iniciar Sesión (desactivado)", login);

            Assert.Contains("== HomePage ==", screen.Do("back"));
            screen.Do("quit");
        }
    }
}
