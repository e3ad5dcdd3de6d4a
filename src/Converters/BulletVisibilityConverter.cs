using System;
using System.Globalization;
using Xamarin.Forms;

namespace ImmunoTox.Converters {
    /// <summary>
    /// No bullet before a sub-heading (ending in ':') or a line that starts with its own '-' or '•'.
    /// </summary>
    public class BulletVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var text = value as string ?? string.Empty;
            return !text.EndsWith(":") && !text.StartsWith("-") && !text.StartsWith("•");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
