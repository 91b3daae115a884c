/*
 * Title-cases text by the current culture's TextInfo, so the result follows the device locale;
 * words that are entirely uppercase stay unchanged.
 */
using System.Globalization;
using Android.Util;
using Android.OS;

namespace Albevo.Mobile.Utility.Droid
{
    public class PlatformUtility : IPlatformUtility
    {
		public PlatformUtility ()
		{
		}

        public string ToTitleCase (string text)
        {
            TextInfo ti = CultureInfo.CurrentCulture.TextInfo;
            return ti.ToTitleCase (text);
        }
    }
}
