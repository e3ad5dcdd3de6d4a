/*
 * Holds the database path, the two remote function URLs and colours used from code; each URL is
 * rebuilt on every read from IMMUNOTOX_FUNCTIONS_URL.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace ImmunoTox {
    public static class Constants {
        /// <summary>
        /// The Create option makes the app-data folder if missing, so the database can be written
        /// there on first start.
        /// </summary>
        public static string DatabasePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "ImmunoTox.db3");

        /// <summary>
        /// The two remote functions. IMMUNOTOX_FUNCTIONS_URL (for example http://127.0.0.1:7071),
        /// when set, replaces their scheme and host.
        /// </summary>
        public static string SendEmailUrl => Functions("https://sendemail.example/api/SendEmail?code=<FUNCTION_KEY>");
        public static string LogUserActionUrl => Functions("https://loguseractions.example/api/LogUserAction?code=<FUNCTION_KEY>");

        static string Functions(string url) {
            var functions = Environment.GetEnvironmentVariable("IMMUNOTOX_FUNCTIONS_URL");
            if (string.IsNullOrEmpty(functions)) {
                return url;
            }
            return functions.TrimEnd('/') + url.Substring(new Uri(url).GetLeftPart(UriPartial.Authority).Length);
        }

        // The same values as App.xaml's TextColor, AccentColor and LightAccentColor.
        public static readonly Color TextColor = Color.FromHex("#1B2A41");
        public static readonly Color GradeExpandedColor = Color.FromHex("#1565C0");
        public static readonly Color GradeCollapsedColor = Color.FromHex("#64B5F6");
    }
}
