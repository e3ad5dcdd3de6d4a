using System;
using System.Globalization;
using Xamarin.Forms;

namespace ImmunoTox.Converters {
    /// <summary>
    /// A selected item gets the app's AccentColor as its background, any other none.
    /// </summary>
    public class SelectionBoolToBackgroundColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return value is bool selected && selected ? (Color)Application.Current.Resources["AccentColor"] : Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
