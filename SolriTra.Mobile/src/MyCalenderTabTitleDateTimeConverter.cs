using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Set the Title in My calendar tab
    /// GET or set converter use in forms XAML binding ,automatically converting from one to other
    /// </summary>
    public class MyCalenderTabTitleDateTimeConverter : IValueConverter
    {
        public MyCalenderTabTitleDateTimeConverter()
        {
        }

        #region IValueConverter implementation
        /// <summary>
        /// The default DateTime is treated like null and yields null, so no title shows; e.g. a
        /// date gives "Monday, Jun 05".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // this is a nullable type so we need to check for null.
            if (value != null)
            {
                var selectedDate = (DateTime)value;
                if (selectedDate != default(DateTime))
                {
                    return selectedDate.ToString("dddd, MMM dd");
                }
            }
            return null;
        }

        /// <summary>
        /// One-way only; binding back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
