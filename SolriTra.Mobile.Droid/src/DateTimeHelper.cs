using System;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile.Droid
{
    public class DateTimeHelper : IDateTimeHelper
    {
        /// <summary>
        /// The time in the zone named by timeZoneId (an IANA id such as "America/New_York", as the
        /// configuration gives it); a UTC time converts from UTC, any other from the device's zone.
        /// </summary>
        public DateTime ConvertToTimeZone(DateTime original, string timeZoneId)
        {
            return TimeZoneInfo.ConvertTime(original, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }
    }
}
