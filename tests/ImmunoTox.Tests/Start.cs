using System;
using System.IO;
using System.Linq;
using ImmunoTox.Providers;
using Xamarin.Forms;

namespace ImmunoTox.Tests {
    /// <summary>
    /// Starts the app on the stand-in phone, as a user's first start on a new phone or a later one.
    /// </summary>
    static class Start {
        public static Phone.Phone Fresh() {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "immunotox-tests", Guid.NewGuid().ToString("N")));
            return Again();
        }

        public static Phone.Phone Again() {
            // A new process starts with empty caches.
            ToxicityProvider._Disorders = null;
            ToxicityProvider._Toxicities = null;
            return Phone.Phone.Start();
        }

        public static string[] Lines(string screen) => screen.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        /// <summary>
        /// The menu's frames that have the accent colour.
        /// </summary>
        public static string[] Highlighted(Phone.Phone phone) {
            var menu = ((FlyoutPage)phone.App.MainPage).Flyout;
            var accent = (Color)Application.Current.Resources["AccentColor"];
            return new[] { "FrameHome", "FrameToxicities", "FrameAbbreviations", "FrameAbout", "FrameMonitor" }
                .Where(f => menu.FindByName<Frame>(f).BackgroundColor == accent).ToArray();
        }
    }
}
