/*
 * Turns a bound string into a highlight colour: the ColorCode hex colour when it equals the
 * converter parameter, otherwise transparent, and it works in one direction only.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
namespace SolriTra.Mobile
{
	public class CurrentPageToColorConverter : IValueConverter
	{
		public CurrentPageToColorConverter (){}
		public string ColorCode {get; set;}
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value != null)
			{
				string currentPage = (string)parameter;

				string selected = (string)value;

				// Ordinal, case-sensitive string comparison: "Home" against "Home" gives the
				// colour, "home" gives transparent.
				if (currentPage == selected)
				{
					return Color.FromHex(ColorCode);
				}
			}
			return Color.Transparent;
		}

		public object ConvertBack(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

	}

}
