using System;
using System.Globalization;
using Xamarin.Forms;

namespace ImmunoTox.Converters {
    /// <summary>
    /// A line ending in ':' is a sub-heading and is drawn bold.
    /// </summary>
    public class BoldConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is string text && text.EndsWith(":") ? FontAttributes.Bold : FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
