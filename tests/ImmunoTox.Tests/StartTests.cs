/*
 * Checks the landing page on a fresh start, the menu's navigation and highlighting, and the About
 * page's credits.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace ImmunoTox.Tests {
    public class StartTests {
        [Fact]
        public void TheStartShowsTheLandingPage() {
            var screen = Start.Fresh().Screen;

            Assert.StartsWith("== IO Tox Management ==", screen);
            Assert.Contains("Browse Toxicities", screen);
            Assert.Contains("Evaluate Toxicity", screen);
            Assert.Contains("Give your patients the Rō Symptom Monitoring App and track symptoms with ease", screen);
            Assert.Contains("[Tap here to get started]", screen);
            // "CRASH" must not appear anywhere in the screen text.
            Assert.DoesNotContain("CRASH", screen);
        }

        [Fact]
        public void EachMenuItemShowsItsPageHighlightsItAloneAndClosesTheMenu() {
            var phone = Start.Fresh();
            // Each case gives a menu item, text its page must show and the single frame to
            // highlight. One phone runs every case in turn, ending on Home.
            var cases = new[] {
                ("Toxicities", "== Toxicities ==", "FrameToxicities"),
                ("Abbreviations", "== Abbreviations ==", "FrameAbbreviations"),
                ("About", "== About ==", "FrameAbout"),
                ("For your patients", "Please provide your email to get started", "FrameMonitor"),
                ("Home", "== IO Tox Management ==", "FrameHome")
            };
            foreach (var (item, shows, frame) in cases) {
                Assert.Contains("== Menu ==", phone.Run("menu"));
                var screen = phone.Run($"tap {item}");

                Assert.Contains(shows, screen);
                // Tapping an item closes the menu, so its heading is gone from the screen.
                Assert.DoesNotContain("== Menu ==", screen);
                // Exactly the chosen item's frame has the accent colour, so the previous item's
                // highlight is cleared.
                Assert.Equal(new[] { frame }, Start.Highlighted(phone));
            }
        }

        [Fact]
        public void AboutShowsTheCredits() {
            var phone = Start.Fresh();
            phone.Run("menu");
            var screen = phone.Run("tap About");

            Assert.Contains("IO Tox Management was developed in collaboration with:", screen);
            Assert.Contains("Northbrook Cancer Center", screen);
            Assert.Contains("Helix Health Partners", screen);
        }
    }
}
