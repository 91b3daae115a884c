/*
 * Wraps a failure from the Android geocoder in an exception whose message gains a hint that
 * rebooting the device may help, and recognises that failure by comparing an exception's message
 * with one exact, case-sensitive text.
 */
using System;
using SysException = System.Exception;

namespace Albevo.Mobile.Droid
{
    public class AndroidGeocoderServiceNotAvailableException : SysException
    {
        public AndroidGeocoderServiceNotAvailableException(SysException inner) : base(formatMessage(inner.Message), inner)
        {
            
        }

        public AndroidGeocoderServiceNotAvailableException(string message, SysException inner) : base(formatMessage(message), inner)
        {

        }

        private static string formatMessage(string m)
        {
            return string.Format("{0} ...a reboot of the device may resolve this problem", m);
        }

        public static bool IsThisKindOfException(SysException ex)
        {
            return ex.Message == "Service not Available";
        }
    }
}
