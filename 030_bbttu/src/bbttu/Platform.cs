using System;
using System.Text;
using System.Globalization;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Platform facts.
	/// </summary>
	internal static partial class cpvbk
	{
		/// <summary>
		/// Gets a value indicating whether the platform is a restricted one (no console colours and no
		/// calling-assembly lookup); .NET Framework and Mono are not.
		/// </summary>
		public static bool psouw
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether file names are case-sensitive (not on Windows).
		/// </summary>
		public static bool crkxo
		{
			get { return Path.DirectorySeparatorChar == '/'; }
		}

		/// <summary>
		/// The smallest of the values.
		/// </summary>
		public static T iovwt<T>(T[] values) where T : IComparable<T>
		{
			T min = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i].CompareTo(min) < 0)
				{
					min = values[i];
				}
			}
			return min;
		}

		/// <summary>
		/// The character after a drive letter (':').
		/// </summary>
		public static readonly char jmhbd = Path.VolumeSeparatorChar;

		/// <summary>
		/// Whether directory listings are read at once rather than entry by entry (never on the
		/// .NET Framework and Mono, which enumerate lazily).
		/// </summary>
		public static bool xqlla
		{
			get { return false; }
		}

		/// <summary>
		/// The characters file names may not hold on this system.
		/// </summary>
		public static char[] vqnxg()
		{
			return Path.GetInvalidFileNameChars();
		}

		/// <summary>
		/// The characters path names may not hold on this system.
		/// </summary>
		public static char[] xldvn()
		{
			return Path.GetInvalidFileNameChars();
		}

		/// <summary>
		/// The directory separators of file-system paths ('/' and '\').
		/// </summary>
		public static readonly char[] zrgcz = { '/', '\\' };

		/// <summary>
		/// The wildcard characters of a file mask.
		/// </summary>
		public static readonly char[] brkef = { '*', '?' };

		/// <summary>
		/// Gets a value indicating whether the system is Windows Vista or Server 2008 (NT 6.0).
		/// </summary>
		public static bool cycfy
		{
			get { return IsWindowsVersion(6, 0); }
		}

		/// <summary>
		/// Gets a value indicating whether the system is Windows 7 or Server 2008 R2 (NT 6.1).
		/// </summary>
		public static bool rjwoa
		{
			get { return IsWindowsVersion(6, 1); }
		}

		/// <summary>
		/// Parses a decimal integer (invariant culture).
		/// </summary>
		public static bool ndnjx(string text, out int value)
		{
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		private static bool IsWindowsVersion(int major, int minor)
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version.Major == major && os.Version.Minor == minor;
		}

		/// <summary>
		/// Checks a buffer, offset and count passed to a method.
		/// </summary>
		public static void arlrq<T>(T[] buffer, int offset, int count)
		{
			sssok(buffer, "buffer", offset, "offset", count, "count");
		}

		/// <summary>
		/// Checks a buffer, offset and count passed to a method, naming the arguments.
		/// </summary>
		public static void sssok<T>(T[] buffer, string bufferName, int offset, string offsetName, int count, string countName)
		{
			if (buffer == null)
				throw new ArgumentNullException(bufferName);
			if (offset < 0 || offset > buffer.Length)
				throw new ArgumentOutOfRangeException(offsetName);
			if (count < 0 || count > buffer.Length - offset)
				throw new ArgumentOutOfRangeException(countName);
		}
	}

	/// <summary>
	/// File helpers.
	/// </summary>
	internal static class crzdl
	{
		/// <summary>
		/// Opens a file stream.
		/// </summary>
		public static Stream wflhr(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(path, mode, access, share);
		}

		/// <summary>
		/// The path of the file a stream reads or writes, or null when it is not a file stream.
		/// </summary>
		public static string strme(Stream stream)
		{
			FileStream file = stream as FileStream;
			return file == null ? null : file.Name;
		}

		/// <summary>
		/// Returns the full path.
		/// </summary>
		public static string ylscm(string path)
		{
			return Path.GetFullPath(path);
		}
	}

	/// <summary>
	/// Invariant string formatting.
	/// </summary>
	internal static class lvfcm
	{
		public static string rrtbw(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// Index of the last separator in the path, or -1.
		/// </summary>
		public static int dtdya(string path, char[] separators)
		{
			return path.LastIndexOfAny(separators);
		}

		/// <summary>
		/// Whether the text is null, empty or only white space.
		/// </summary>
		public static bool cjrgq(string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		/// <summary>
		/// Joins the parts.
		/// </summary>
		public static string sxrxy(params string[] parts)
		{
			return string.Concat(parts);
		}

		/// <summary>
		/// Joins the two values' invariant texts.
		/// </summary>
		public static string gjbvw(object first, object second)
		{
			return string.Concat(Convert.ToString(first, CultureInfo.InvariantCulture), Convert.ToString(second, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// String builder helpers.
	/// </summary>
	internal static class wgnub
	{
		/// <summary>
		/// Appends the value's invariant text.
		/// </summary>
		public static StringBuilder utttu(StringBuilder builder, object value)
		{
			return builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
