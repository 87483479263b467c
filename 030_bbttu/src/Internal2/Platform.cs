using System;
using System.Globalization;
using System.IO;

namespace bbttu
{
	/// <summary>
	/// Platform facts.
	/// </summary>
	internal static class cpvbk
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
	}
}
