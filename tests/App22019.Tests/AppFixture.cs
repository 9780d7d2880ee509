// Starts stubs/ApiServer on 127.0.0.1 (a free port) and points the app at it, with HOME in a temporary folder.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using AndroidHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App22019.Tests
{
    public sealed class AppFixture : IDisposable
    {
        private readonly Process server;

        public string ApiUrl { get; }

        public AppFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApiUrl = $"http://127.0.0.1:{port}/";

            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "App22019.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            string dll = Directory.GetFiles(Path.Combine(root, "stubs", "ApiServer", "bin"), "ApiServer.dll", SearchOption.AllDirectories)
                                  .OrderByDescending(File.GetLastWriteTimeUtc).First();
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {ApiUrl.TrimEnd('/')}")
            {
                WorkingDirectory = Path.GetDirectoryName(dll),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            using var client = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    client.GetAsync(ApiUrl).Wait();
                    break;
                }
                catch
                {
                    Thread.Sleep(200);
                }
            }

            Environment.SetEnvironmentVariable("APP_API_URL", ApiUrl);
        }

        /// <summary>Starts the app as the host does, on a new phone (its own HOME).</summary>
        public Screen Start(string url = "")
        {
            string home = Path.Combine(Path.GetTempPath(), "app22019-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            return Screen.Start(url);
        }

        /// <summary>Starts the app, closes the welcome message and signs in from the home user icon.</summary>
        public Screen StartSignedIn(string email = "maria.perez@example.com", string password = "Clave123")
        {
            var screen = Start();
            string home = screen.Do("1");
            string login = screen.Do("tap " + Line(home, "user_x64"));
            screen.Do("type " + Line(login, "Email") + " " + email);
            screen.Do("type " + Line(login, "Contraseña") + " " + password);
            screen.Do("tap " + Line(login, "Iniciar Sesión"));
            return screen;
        }

        /// <summary>The number of the first screen line that holds the text.</summary>
        public static string Line(string screen, string text)
        {
            string line = screen.Split('\n').First(l => l.Contains(text));
            return line.Substring(0, line.IndexOf('.')).Trim();
        }

        public void Dispose()
        {
            try
            {
                server.Kill(true);
            }
            catch
            {
            }
        }

        /// <summary>Runs the command while the web API replacement drops every request under the path, as a lost connection does.</summary>
        public string Offline(Screen screen, string path, string command)
        {
            using var client = new HttpClient();
            client.PostAsync(ApiUrl + "test/down?path=" + path, null).Wait();
            try
            {
                return screen.Do(command);
            }
            finally
            {
                client.PostAsync(ApiUrl + "test/down?path=", null).Wait();
            }
        }

        /// <summary>Waits for the next line the web API replacement prints that holds the text (e.g. a code it sends).</summary>
        public Func<string> ServerLine(string text)
        {
            var line = new TaskCompletionSource<string>();
            server.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null && e.Data.Contains(text))
                {
                    line.TrySetResult(e.Data);
                }
            };
            return () => line.Task.Wait(10000) ? line.Task.Result : "";
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
