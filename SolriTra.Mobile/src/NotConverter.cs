/*
 * Converts a bound bool to its opposite in both directions, for example to hide a view while a
 * flag is true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Negates a bool, both ways.
    /// </summary>
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value counts as false, so the result is true.
            return !(value is bool && (bool)value);
        }

        /// <summary>
        /// Negation is its own inverse, so converting back reuses Convert.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
