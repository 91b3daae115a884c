/*
 * Holds string and number helpers for display: ordinal suffixes, degree, percent and hour labels,
 * digit extraction, currency parsing, and flattening simple HTML into plain text with line breaks.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Albevo.Mobile.Text
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison compare)
        {
            // A null source throws here, and an empty toCheck always gives true because IndexOf
            // returns 0.
            return source.IndexOf(toCheck, compare) >= 0;
        }

        public static String AppendOrdinalSuffix(this int number)
        {
            string suffix = "th";
            int ones = number % 10;
            // For 112, ones is 2 and tens is 1, so the teen rule keeps "th" and gives "112th". For
            // 22, tens is 2 and the result is "22nd".
            int tens = (int)Math.Floor((decimal)number / 10) % 10;
            if (tens != 1)
            {
                switch (ones)
                {
                    case 1: suffix = "st"; break;
                    case 2: suffix = "nd"; break;
                    case 3: suffix = "rd"; break;
                }
            }
            return string.Format("{0}{1}", number, suffix);
        }

        /// <summary>
        /// Extract all digits in a string to be able to convert to an integer
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ExtractNumbers(this string str)
        {
            StringBuilder sb = new StringBuilder();
            // The digit runs are joined, so "12-3 4a" gives 1234. A string with no digits leaves
            // the builder empty, and Double.Parse then throws FormatException.
            for (Match match = Regex.Match(str, @"\d+"); match.Success; match = match.NextMatch())
            {
                sb.Append(match.Value);
            }
            return Double.Parse(sb.ToString(), CultureInfo.InvariantCulture.NumberFormat);
        }

        public static string ToDegreeString(this string s)
        {
            return string.Format("{0}°", s);
        }

        public static string ToDegreeString(this double s)
        {
            // Math.Round rounds midpoints to even, so 2.5 becomes "2°" and 3.5 becomes "4°".
            return Math.Round(s).ToString().ToDegreeString();
        }

        public static string ToPercentString(this int i)
        {
            return string.Format("{0}%", i);
        }

        public static string ToTimeString(this int i)
        {
            // Expects an hour from 0 to 23: 0 gives "12 AM", 12 gives "12 PM" and 13 gives "1 PM".
            var ampm = i >= 12 ? "PM" : "AM";
            if (i > 12)
                i -= 12;
            if (i == 0)
                i = 12;
            return string.Format("{0} {1}", i, ampm);
        }

        public static string NotNull(this string s)
        {
            return s ?? string.Empty;
        }

        public static string ReplaceHtml(this string txt)
        {
            if (!string.IsNullOrEmpty(txt))
            {
                // Whitespace control characters become a space first, as HTML shows them, so later
                // steps control every line break in the result; a break tag gives one.
                string step1 = Regex.Replace(txt, @" *[\f\n\r\t\v] *", " ");
                // The order matters: each specific tag is replaced before the catch-all step
                // removes every remaining tag. For example, "<p>Hi</p><ul><li>A</li></ul>" becomes
                // "Hi\n\n• A\n\n".
                string step2 = Regex.Replace(step1, @" *<br */?> *", "\n");
                string step3 = Regex.Replace(step2, @" *<ul> *", string.Empty);
                string step4 = Regex.Replace(step3, @" *<li> *", "• ");
                string step5 = Regex.Replace(step4, @" *</li> *", "\n\n");
                string step6 = Regex.Replace(step5, @" *<p> *", string.Empty);
                string step7 = Regex.Replace(step6, @" *</p> *", "\n\n");
                // Because step 1 already turned newlines into spaces, a tag that spanned several
                // lines still matches, even though "." does not cross line breaks.
                string step8 = Regex.Replace(step7, @" *<.*?> *", string.Empty);
                string step9 = Regex.Replace(step8, @"  *", " ");
                // Entities are decoded last, so an encoded "&lt;" survives as text and is not
                // taken for a tag.
                return WebUtility.HtmlDecode(step9);
            }
            return txt;
        }

        public static decimal TryParseCurrency(this string str)
        {
            decimal amount;
            // A null format provider means the current culture. A failed parse leaves amount at 0,
            // which cannot be told apart from a parsed "0".
            decimal.TryParse(str, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, null, out amount);
            return amount;
        }

    }
}
