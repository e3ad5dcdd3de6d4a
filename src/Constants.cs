using System;
using System.IO;
using Xamarin.Forms;

namespace ImmunoTox {
    public static class Constants {
        public static string DatabasePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "ImmunoTox.db3");

        // The same values as App.xaml's TextColor, AccentColor and LightAccentColor.
        public static readonly Color TextColor = Color.FromHex("#1B2A41");
        public static readonly Color GradeExpandedColor = Color.FromHex("#1565C0");
        public static readonly Color GradeCollapsedColor = Color.FromHex("#64B5F6");
    }
}
