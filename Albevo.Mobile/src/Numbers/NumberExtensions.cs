/*
 * Tests whether a double equals double.MinValue or is NaN.
 */
using System;

namespace Albevo.Mobile.Numbers
{
    public static class NumberExtensions
    {
        public static bool IsMinOrNaN(this double d)
        {
            return d.Equals(System.Double.MinValue) || Double.IsNaN(d);
        }
    }
}
