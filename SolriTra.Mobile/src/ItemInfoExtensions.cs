using System.Globalization;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public static class ItemInfoExtensions
    {
        /// <summary>
        /// Reads an info value written as "x,y" (invariant culture) as a point on the expo map.
        /// </summary>
        public static Point GetValueAsCoordinates(this ItemInfo item)
        {
            var parts = item.Value.Split(',');
            return new Point(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
