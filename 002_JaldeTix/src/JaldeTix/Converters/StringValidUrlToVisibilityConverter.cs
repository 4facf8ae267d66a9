/*
 * Turns a bound value into a bool for visibility bindings: it is true only when the value's string
 * form parses as an absolute URL. Converting back is not supported.
 */
using System;
using System.Globalization;
using JaldeTix.Extensions;
using Xamarin.Forms;

namespace JaldeTix.Converters
{
    public class StringValidUrlToVisibilityConverter : IValueConverter
    {
        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or a null ToString result, short-circuits to null and so yields false.
            return value?.ToString()?.ValidateAbsoluteURLString() != null;
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
