/*
 * Turns any bound value into a bool that is true for every non-null object, an empty string or
 * zero included; ConvertBack throws, so it suits one-way bindings only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ImmunoTox.Converters {
    /// <summary>
    /// Visible only when the value is set.
    /// </summary>
    public class NullVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
