/*
 * Tests the app's calls to the Functions server: a sign-up request, a sign-up when the server
 * cannot be reached, and the usage log. The static constructor finds a free loopback port and
 * points IMMUNOTOX_FUNCTIONS_URL there. It then starts a Server that writes into a temp folder,
 * all before any test starts the app. The tests read the server's Outbox and UsageLog files to see
 * what arrived.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Functions;
using Xamarin.Forms;
using Xunit;

namespace ImmunoTox.Tests {
    public class FunctionsTests {
        static readonly Server Functions;

        // A static constructor runs before the first test is made, so before the app starts.
        static FunctionsTests() {
            Functions = StartFunctions();
        }

        /// <summary>
        /// The stand-in functions on a free port of this machine, where the app is pointed.
        /// </summary>
        static Server StartFunctions() {
            // Port 0 makes the system pick a free port. The listener is stopped right away so the
            // Server can bind that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}";
            port.Stop();
            var folder = Directory.CreateTempSubdirectory("immunotox-functions").FullName;
            Environment.SetEnvironmentVariable("IMMUNOTOX_FUNCTIONS_URL", url);
            return new Server(url, folder);
        }

        [Fact]
        public void SignUpSendsTheAddressAndCloseGoesHome() {
            var phone = Start.Fresh();
            phone.Run("tap Rō Symptom Monitoring App");
            // Opening the sign-up page highlights only the monitor frame in the menu.
            Assert.Equal(new[] { "FrameMonitor" }, Start.Highlighted(phone));

            // Sign Up stays off for an address without a dot after the "@", and for one with no
            // "@" at all; it turns on for a full address.
            Assert.Contains("[Sign Up] (off)", phone.Run("type Your email=nurse@clinic"));
            Assert.Contains("[Sign Up] (off)", phone.Run("type Your email=nurse.clinic.example"));
            Assert.Contains("[Sign Up]\n", phone.Run("type Your email=nurse@clinic.example"));
            var screen = phone.Run("tap Sign Up");

            Assert.Contains("Thank you for requesting more information about the Rō Symptom Monitoring App", screen);
            // The sign-up request is written as the Outbox's last line, ending with the address.
            Assert.EndsWith(" nurse@clinic.example", File.ReadLines(Functions.Outbox).Last());

            screen = phone.Run("tap Close");
            Assert.StartsWith("== IO Tox Management ==", screen);
            Assert.Contains("[Tap here to get started]", screen);
            Assert.Equal(new[] { "FrameHome" }, Start.Highlighted(phone));
        }

        [Fact]
        public void SignUpWithTheFunctionsUnreachableLeavesThePageAsItWas() {
            var url = Environment.GetEnvironmentVariable("IMMUNOTOX_FUNCTIONS_URL");
            // Nothing listens on port 1 on the loopback, so the request fails. The finally block
            // puts the URL back for later tests.
            Environment.SetEnvironmentVariable("IMMUNOTOX_FUNCTIONS_URL", "http://127.0.0.1:1");
            try {
                var phone = Start.Fresh();
                phone.Run("tap Tap here to get started");
                phone.Run("type Your email=nurse@clinic.example");
                var screen = phone.Run("tap Sign Up");

                // After the failure, the field keeps the address, the button stays on and the
                // loading frame is hidden again.
                Assert.Contains("<Your email: nurse@clinic.example>\n[Sign Up]\n", screen);
                var page = ((NavigationPage)((FlyoutPage)phone.App.MainPage).Detail).CurrentPage;
                Assert.False(page.FindByName<Frame>("LoadingFrame").IsVisible);
            }
            finally {
                Environment.SetEnvironmentVariable("IMMUNOTOX_FUNCTIONS_URL", url);
            }
        }

        [Fact]
        public void UsageIsLoggedWithTheAppsUserId() {
            var phone = Start.Fresh();
            // The app keeps its user id in Properties as a Guid string, and log lines are matched
            // by that id.
            var userId = Guid.Parse((string)phone.App.Properties["UserId"]);
            phone.Run("menu");
            phone.Run("tap Toxicities");
            phone.Run("tap Colitis");
            phone.Run("menu");
            phone.Run("tap Abbreviations");
            phone.Run("menu");
            phone.Run("tap Home");
            phone.Run("tap Evaluate Toxicity");
            phone.Run("pick Select a drug=Ipilimumab (Yervoy)");
            phone.Run("pick Select a cancer=Melanoma");
            phone.Run("tap Evaluate");
            Start.Again();

            // Start.Again adds the second AppStart. An action with no data still has its space, so
            // the line ends in one.
            var expected = new[] {
                "AppStart ", "AppStart ", "BrowseSelected ", "ToxicitySelected Colitis", "AbbreviationsSelected ",
                "EvaluateSelected Drug: Ipilimumab|Cancer: Melanoma"
            };
            string[] logged = null;
            // The log is written as each request arrives, and the app does not wait for them.
            for (var wait = 0; wait < 50 && logged?.Length != expected.Length; wait++) {
                Thread.Sleep(100);
                try {
                    logged = File.ReadLines(Functions.UsageLog).Select(l => JsonSerializer.Deserialize<UserAction>(l))
                        .Where(a => a.UserId == userId).Select(a => $"{a.Action} {a.Data}").ToArray();
                }
                catch (IOException) {
                }
            }
            // Both lists are sorted because the requests may arrive in any order.
            Assert.Equal(expected.OrderBy(a => a), logged.OrderBy(a => a));
        }
    }
}
