using System.Globalization;

namespace bbttu
{
	/// <summary>
	/// Formats text with the invariant culture.
	/// </summary>
	internal static class lvfcm
	{
		public static string rrtbw(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
