/*
 * Appends formatted text to a StringBuilder with the invariant culture, so numbers and dates
 * format the same whatever the thread's current culture is.
 */
using System;
using System.Globalization;
using System.Text;

namespace bbttu
{
	internal static class StringBuilderAppendFormatExtensionMethods
	{
		public static void AppendFormatInvariant(this StringBuilder builder, string format, object arg0)
		{
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
		}

		public static void AppendFormatInvariant(this StringBuilder builder, string format, object arg0, object arg1)
		{
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
		}

		public static void AppendFormatInvariant(this StringBuilder builder, string format, params object[] args)
		{
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}
			builder.AppendFormat(CultureInfo.InvariantCulture, format, args);
		}

		public static void AppendInvariant(this StringBuilder builder, object value)
		{
			// Goes through the single-argument overload, so a null builder still raises
			// ArgumentNullException.
			builder.AppendFormatInvariant("{0}", value);
		}
	}
}
