using System;
using Rebex;

namespace Rebex.Drawing
{
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// The value is scaled by 10,000, so 12345 becomes 1.2345m.
        /// </summary>
        public static decimal FromOACurrency(long cnt)
        {
            return decimal.FromOACurrency(cnt);
        }

        /// <summary>
        /// Converts the OLE Automation date to a DateTime.
        /// </summary>
        /// <param name="date">The OLE Automation date to convert.</param>
        /// <returns>Returns a new DateTime instance.</returns>
        public static DateTime FromOADate(double date)
        {
            // The fractional part is the time of day, so 0.5 is noon. Out-of-range values throw
            // ArgumentException.
            return DateTime.FromOADate(date);
        }

        public static long ToOACurrency(decimal cnt)
        {
            // 1.2345m becomes 12345; values too large for Int64 after scaling throw
            // OverflowException.
            return decimal.ToOACurrency(cnt);
        }

        /// <summary>
        /// Converts the value of this instance of a DateTime to an OLE Automation date.
        /// </summary>
        /// <param name="value">The DateTime to convert.</param>
        /// <returns>Returns a representation of the <paramref name="value"/> as an OLE Automation date.</returns>
        public static double ToOADate(DateTime value)
        {
            return value.ToOADate();
        }
    }
}
