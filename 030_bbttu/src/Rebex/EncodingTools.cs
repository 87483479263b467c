using System;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// Argument exception factory.
	/// </summary>
	internal static class ArgumentExceptionFactory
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
	/// Encodings used by the terminal, certificate and key code.
	/// </summary>
	internal static class EncodingTools
	{
		public static readonly Encoding ASCII = Encoding.ASCII;

		public static readonly Encoding UTF8 = Encoding.UTF8;

		public static Encoding GetEncoding(string name)
		{
			return Encoding.GetEncoding(name);
		}

		/// <summary>Decodes count bytes at offset.</summary>
		public static string wuxpl(Encoding encoding, byte[] bytes, int offset, int count)
		{
			return encoding.GetString(bytes, offset, count);
		}

		/// <summary>UTF-8 without a byte order mark.</summary>
		public static readonly Encoding Default = new UTF8Encoding(false);

		/// <summary>True for single-byte encodings whose first 128 codes are ASCII.</summary>
		public static bool IsAsciiCompatible(Encoding encoding)
		{
			if (!encoding.IsSingleByte)
			{
				return false;
			}
			byte[] bytes = new byte[128];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)i;
			}
			string text = encoding.GetString(bytes);
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] != i)
				{
					return false;
				}
			}
			return text.Length == 128;
		}

		/// <summary>Decodes the 256 byte values of a single-byte encoding into chars.</summary>
		public static void GetChars(Encoding encoding, char[] chars)
		{
			byte[] bytes = new byte[chars.Length];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = (byte)i;
			}
			char[] decoded = encoding.GetChars(bytes);
			Array.Copy(decoded, chars, Math.Min(decoded.Length, chars.Length));
		}
	}
}
