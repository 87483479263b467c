/*
 * Converts between raw numbers and metric-prefixed display strings for hash rates, power and
 * durations. UseMetricPrefix gives the multiplier for a MetricPrefix and GetMetricPrefix gives its
 * suffix text. The Parse methods go the other way: they pick a prefix for a raw rate and return
 * the scaled value through out parameters. The formatting methods either build the string
 * themselves or hand scaling to FormatHelper.FormatValueUsingPrefix2. All working members are
 * static, and the instance constructor holds no state.
 */
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure.Components
{
    public class NumberFormatHelper
    {
        #region Constructors and Destructors

        public NumberFormatHelper()
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns the factor that a value with this prefix is multiplied by, e.g. Giga gives 1e9
        /// and Micro gives 1e-6. Any enum value without a case here returns 0.
        /// </summary>
        public static double UseMetricPrefix(MetricPrefix mp)
        {
            switch (mp)
            {
                case MetricPrefix.Kilo:
                    return 1000;
                case MetricPrefix.Mega:
                    return 1000*1000;
                case MetricPrefix.Giga:
                    return 1000*1000*1000;
                case MetricPrefix.Tera:
                    // The double cast makes the rest of the product double arithmetic; 1000^4
                    // would overflow a 32-bit int, while Kilo to Giga still fit in one.
                    return 1000*(double) 1000*1000*1000;
                case MetricPrefix.Peta:
                    return 1000*(double) 1000*1000*1000*1000;
                case MetricPrefix.Exa:
                    return 1000*(double) 1000*1000*1000*1000*1000;
                case MetricPrefix.None:
                    return 1;
                case MetricPrefix.Milli:
                    // Casting 1 to double first avoids integer division, which would give 0.
                    return (double) 1/1000;
                case MetricPrefix.Micro:
                    return (double) 1/1000/1000;
                case MetricPrefix.Nano:
                    return (double) 1/1000/1000/1000;
            }

            return 0;
        }

        /// <summary>
        /// Returns the suffix with a leading space; None, Nano and any other uncovered value yield
        /// an empty string, so no unit letter is shown for them.
        /// </summary>
        public static string GetMetricPrefix(MetricPrefix mp)
        {
            switch (mp)
            {
                case MetricPrefix.Kilo:
                    return " K";
                case MetricPrefix.Mega:
                    return " M";
                case MetricPrefix.Giga:
                    return " G";
                case MetricPrefix.Tera:
                    return " T";
                case MetricPrefix.Peta:
                    return " P";
                case MetricPrefix.Exa:
                    return " E";
                case MetricPrefix.Milli:
                    return " m";
                case MetricPrefix.Micro:
                    return " u";
            }

            return string.Empty;
        }

        /// <summary>
        /// Values of 60 or more are shown in minutes and smaller ones in seconds, both with the
        /// given number of decimals. For example, 150 with 1 decimal gives "2.5m" and 45 gives
        /// "45.0s", with the decimal separator taken from the current culture.
        /// </summary>
        public static string FormatTime(double value, int decimals)
        {
            string fmt = "{0:F" + decimals.ToString() + "}";
            if (value >= 60)
            {
                return string.Format(fmt + "m", value/60);
            }

            return string.Format(fmt + "s", value);
        }

        public static string FormatHashRate(double hashrate)
        {
            return FormatHelper.FormatValueUsingPrefix2(hashrate) + "H";
        }

        public static string FormatHashRate(double value, MetricPrefix mp)
        {
            return value + " " + GetMetricPrefix(mp) + "H";
        }

        /// <summary>
        /// At or below 1000 the power is turned into an integer by SafeConvert.ToInt32 and printed
        /// without a prefix; above 1000 the prefix helper picks the scale.
        /// </summary>
        public static string FormatPowerUsage(double power)
        {
            if (power > 1000)
            {
                return FormatHelper.FormatValueUsingPrefix2(power) + "W";
            }

            return SafeConvert.ToInt32(power) + "W";
        }

        /// <summary>
        /// Picks the largest prefix up to Tera that the rate strictly exceeds and divides by it.
        /// For example, 2,500,000 gives Mega and 2.5, while exactly 1000 stays None with value 1000
        /// because the tests use &gt;. Zero and negative rates fall through to None unchanged.
        /// </summary>
        public static void ParseHashrate(double hashrate, out double value, out MetricPrefix mp)
        {
            if (hashrate > 1000*(double) 1000*1000*1000)
            {
                mp = MetricPrefix.Tera;
                value = hashrate/(1000*(double) 1000*1000*1000);
            }
            else if (hashrate > 1000*1000*1000)
            {
                mp = MetricPrefix.Giga;
                value = hashrate/(1000*1000*1000);
            }
            else if (hashrate > 1000*1000)
            {
                mp = MetricPrefix.Mega;
                value = hashrate/(1000*1000);
            }
            else if (hashrate > 1000)
            {
                mp = MetricPrefix.Kilo;
                value = hashrate/1000;
            }
            else
            {
                mp = MetricPrefix.None;
                value = hashrate;
            }
        }

        /// <summary>
        /// Adds Exa and Peta for rates above 1e18 and 1e15; anything lower goes through
        /// ParseHashrate.
        /// </summary>
        public static void ParseHashrateLarge(double hashrate, out double value, out MetricPrefix mp)
        {
            if (hashrate > 1000*(double) 1000*1000*1000*1000*1000)
            {
                mp = MetricPrefix.Exa;
                value = hashrate/(1000*(double) 1000*1000*1000*1000*1000);
            }
            else if (hashrate > 1000*(double) 1000*1000*1000*1000)
            {
                mp = MetricPrefix.Peta;
                value = hashrate/(1000*(double) 1000*1000*1000*1000);
            }
            else
            {
                ParseHashrate(hashrate, out value, out mp);
            }
        }

        /// <summary>
        /// Adds sub-unit prefixes: rates strictly between 0.001 and 1 become Milli (0.25 gives
        /// 250), and rates in (0, 0.001] become Micro (0.0005 gives 500). Zero, negatives and rates
        /// of 1 or more go to ParseHashrate, so no prefix above Tera is chosen here.
        /// </summary>
        public static void ParseHashrateLargeAndSmall(double hashrate, out double value, out MetricPrefix mp)
        {
            if (hashrate > (double) 1/1000 && hashrate < 1)
            {
                mp = MetricPrefix.Milli;
                value = hashrate*1000;
            }
            else if (hashrate > 0 && hashrate < 1)
            {
                mp = MetricPrefix.Micro;
                value = hashrate*1000*1000;
            }
            else
            {
                ParseHashrate(hashrate, out value, out mp);
            }
        }

        #endregion
    }
}
