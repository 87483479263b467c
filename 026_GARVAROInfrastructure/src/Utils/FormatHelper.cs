/*
 * Formats numbers as display strings: fixed or maximum decimal places, powers-of-1000 suffixes (K
 * to P, B below), binary disk sizes, plain decimal text without exponents, and decimals chosen by
 * size. Most methods use the current culture; FormatDoubleNonScientificForceDot uses the en-US
 * field instead. SmartFormatValueDec passes each value on to FormatValueDec or FormatValueDec2.
 */
using System;
using System.Globalization;

namespace GARVARO.Infrastructure.Utils
{
	public class FormatHelper
	{
		private static CultureInfo NoDigitGroupingCulture = new CultureInfo("en-US", false);

		public static string FormatValueDec(double value, int decimals)
		{
			// With decimals 3 the format is "0.000", so 1.23456 becomes "1.235".
			return value.ToString("0." + new string('0', decimals));
		}

		public static string FormatValueDec2(double value)
		{
			return value.ToString("0.00");
		}

		public static string FormatValueMaxDec(double value, int maxDec)
		{
			// '#' places drop trailing zeros: with maxDec 2, 1.5 gives "1.5" and 1.234 gives
			// "1.23"; the result ends with the space in the format literal.
			return string.Format("{0:0." + new string('#', maxDec) + "} ", value);
		}

		public static string FormatValueUsingPrefix(double value, int decimals)
		{
			string decFormat = "0." + new string('0', decimals);
			double value2;
			string valueString;
			// The checks use >, so exactly 1000 stays "1000.00B" with 2 decimals while 1500 gives
			// "1.50K"; negative values are never scaled.
			if (value > 1e15)
			{
				value2 = value / 1e15;
				valueString = value2.ToString(decFormat) + "P";
			}
			else if (value > 1e12)
			{
				value2 = value / 1e12;
				valueString = value2.ToString(decFormat) + "T";
			}
			else if (value > 1e9)
			{
				value2 = value / 1e9;
				valueString = value2.ToString(decFormat) + "G";
			}
			else if (value > 1e6)
			{
				value2 = value / 1e6;
				valueString = value2.ToString(decFormat) + "M";
			}
			else if (value > 1e3)
			{
				value2 = value / 1e3;
				valueString = value2.ToString(decFormat) + "K";
			}
			else
			{
				valueString = value.ToString(decFormat) + "B";
			}

			return valueString;
		}

		/// <summary>
		/// Same scaling as FormatValueUsingPrefix, with the decimals fixed at 2.
		/// </summary>
		public static string FormatValueUsingPrefix2(double value)
		{
			double value2;
			string valueString;
			if (value > 1e15)
			{
				value2 = value / 1e15;
				valueString = value2.ToString("0.00") + "P";
			}
			else if (value > 1e12)
			{
				value2 = value / 1e12;
				valueString = value2.ToString("0.00") + "T";
			}
			else if (value > 1e9)
			{
				value2 = value / 1e9;
				valueString = value2.ToString("0.00") + "G";
			}
			else if (value > 1e6)
			{
				value2 = value / 1e6;
				valueString = value2.ToString("0.00") + "M";
			}
			else if (value > 1e3)
			{
				value2 = value / 1e3;
				valueString = value2.ToString("0.00") + "K";
			}
			else
			{
				valueString = value.ToString("0.00") + "B";
			}

			return valueString;
		}

		public static string FormatDiskSpace(long size)
		{
			double f = 0;
			string dimension = string.Empty;
			// Binary steps: 1125899906842624 is 1024^5, down to 1048576 = 1024^2; anything below 1
			// MB, including 0, is shown in KB, so 512 gives "0.50 KB".
			if (size >= 1125899906842624L)
			{
				f = size / 1125899906842624.0;
				dimension = "PB";
			}
			else if (size >= 1099511627776L)
			{
				f = size / 1099511627776.0;
				dimension = "TB";
			}
			else if (size >= 1073741824L)
			{
				f = size / 1073741824.0;
				dimension = "GB";
			}
			else if (size >= 1048576)
			{
				f = size / 1048576.0;
				dimension = "MB";
			}
			else
			{
				f = size / 1024.0;
				dimension = "KB";
			}

			int decs;
			// Fewer decimals for larger numbers keep about three significant digits: 123.4 gives
			// "123", 12.34 gives "12.3" and 1.234 gives "1.23".
			if (f >= 100)
			{
				decs = 0;
			}
			else if (f >= 10)
			{
				decs = 1;
			}
			else
			{
				decs = 2;
			}

			return string.Format("{0:0." + new string('0', decs) + "} " + dimension, f);
		}

		public static string FormatDoubleNonScientific(double value)
		{
			// The constant is decimal.MaxValue as a double; values at or above it cannot become a
			// decimal, so they fall back to double.ToString, which may use exponent notation.
			const double maxDecimal = 7.9228162514264337593543950335E+28;

			string result;
			if (value < maxDecimal)
			{
				// Going through decimal prints plain digits: 1e-5 as a double prints "1E-05", but
				// as a decimal it prints "0.00001".
				decimal dec = Convert.ToDecimal(value);
				result = dec.ToString();
			}
			else
			{
				result = value.ToString();
			}

			return result;
		}

		public static string FormatDoubleNonScientificForceDot(double value, int roundDigits = -1)
		{
			const double maxDecimal = 7.9228162514264337593543950335E+28;

			string result;
			if (value < maxDecimal)
			{
				if (roundDigits >= 0)
				{
					// A negative roundDigits, the default, skips rounding.
					value = Math.Round(value, roundDigits);
				}
				decimal dec = Convert.ToDecimal(value);
				// Decimal formatting with this culture adds no digit grouping, so 1234.5 gives
				// "1234.5" whatever the current culture is.
				result = dec.ToString(NoDigitGroupingCulture).Replace(',', '.');
			}
			else
			{
				result = value.ToString();
			}

			return result;
		}

		public static string SmartFormatValueDec(double value)
		{
			double absVal = Math.Abs(value);

			string s;
			// Zero, sizes of at least 0.1 and sizes below 5e-11 get two decimals.
			if (value == 0 || absVal >= 0.1 || absVal < 5e-11)
			{
				s = FormatValueDec2(value);
			}
			else if (absVal >= 1e-2)
			{
				s = FormatValueDec(value, 3);
			}
			else if (absVal >= 1e-3)
			{
				s = FormatValueDec(value, 4);
			}
			else if (absVal >= 1e-4)
			{
				s = FormatValueDec(value, 5);
			}
			else if (absVal >= 1e-5)
			{
				s = FormatValueDec(value, 6);
			}
			else if (absVal >= 1e-6)
			{
				s = FormatValueDec(value, 7);
			}
			else if (absVal >= 1e-7)
			{
				s = FormatValueDec(value, 8);
			}
			else if (absVal >= 1e-8)
			{
				s = FormatValueDec(value, 9);
			}
			else if (absVal >= 1e-9)
			{
				s = FormatValueDec(value, 10);
			}
			else
			{
				s = FormatValueDec(value, 11);
			}

			return s;
		}
	}
}
