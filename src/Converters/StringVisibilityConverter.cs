/*
 * Turns the bound value into a bool that is false for null, empty or whitespace-only text, and for
 * any value that is not a string, such as a number; ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ImmunoTox.Converters {
    /// <summary>
    /// Visible only when the text is not blank.
    /// </summary>
    public class StringVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
