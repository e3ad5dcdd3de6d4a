using System;
using System.IO;
using ImmunoTox.Providers;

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
    }
}
