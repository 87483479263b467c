using System;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// Argument exception factory.
	/// </summary>
	internal static class vcgfs
	{
		public static ArgumentOutOfRangeException gestj(string paramName, object actualValue, string message)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, message);
		}
	}
}

namespace Rebex
{
	/// <summary>
	/// Encodings used by the certificate and key code.
	/// </summary>
	internal static class EncodingTools
	{
		public static readonly Encoding ASCII = Encoding.ASCII;

		public static Encoding GetEncoding(string name)
		{
			return Encoding.GetEncoding(name);
		}
	}
}
