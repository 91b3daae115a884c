/*
 * Builds a day abbreviation from the current culture's short day name and adds one extra letter
 * for Tuesday and Thursday.
 */
using System;

namespace Albevo.Mobile.Time
{
    public static class DateTimeExtensions
    {
        public static string ToVariableLengthDayAbbreviation(this DateTime date)
        {
            var abrev = date.ToString("ddd");
            // Under an English culture, "Tue" becomes "Tues" and "Thu" becomes "Thur".
            if (date.DayOfWeek == DayOfWeek.Tuesday)
                abrev += "s";
            if (date.DayOfWeek == DayOfWeek.Thursday)
                abrev += "r";
            return abrev;
        }
    }
}
