/*
 * Static table of track colors written as "#RRGGBB" strings, for callers that need a color chosen
 * from a fixed palette.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public static class Colors
    {
        public static class TrackColors
        {
            /// <summary>
            /// The array holds 54 entries, so indexes 0 to 53 are valid and any higher index throws
            /// IndexOutOfRangeException unless wrapped; for example, 54 % ColorBank.Length is 0,
            /// which gives "#60BA9C".
            /// </summary>
            public static String[] ColorBank = new String[] { "#60BA9C", "#36A2FF", "#F23D6D", "#D300FE", "#417505", "#FF9F00", "#39508D", "#5B2B8F", "#8EA543", "#FF7777", "#B58358", "#D8EC4C", "#A91F1F", "#0062FF", "#1D967B", "#221F1F", "#BC4400", "#5F3C3C", "#A1D6B5", "#89C2F4", "#F6698E", "#CE75E0", "#7EB63D", "#FFCE7D", "#386EFF", "#755F8D", "#707D48", "#FF0909", "#F2C094", "#D0D98F", "#F73939", "#003B9B", "#50E3C2", "#A7776F", "#F25700", "#AC6565", "#CEF0DB", "#C6E0F7", "#F99BB4", "#DCA9E6", "#A8DC6B", "#FFDEA7", "#5785FF", "#B09EC3", "#414A23", "#FFB7B7", "#FFE2C8", "#C0D147", "#D37373", "#012C72", "#90FFE6", "#6D4C46", "#FF9C65", "#EE9E9E" };
        }
    }
}
