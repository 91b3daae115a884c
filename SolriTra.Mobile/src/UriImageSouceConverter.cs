/*
 * Binding converter that turns a string into a Uri. A null, non-string or malformed value makes
 * the cast or the Uri constructor throw, which is caught and yields null; ConvertBack throws, so
 * the converter supports only one-way bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class UriImageSouceConverter : IValueConverter
    {
        public UriImageSouceConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var strValue = (String)value;
                return new Uri(strValue);
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
