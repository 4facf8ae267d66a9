/*
 * Negates a boolean in both directions, so a binding shows the opposite of its source and writes
 * the opposite back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JaldeTix.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the value is null or not a bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
