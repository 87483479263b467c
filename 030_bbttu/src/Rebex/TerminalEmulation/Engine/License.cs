using System;
using System.Collections.Generic;

namespace bbttu
{
	/// <summary>
	/// The registry of licence keys set through Licensing.Key (under the empty name) and
	/// Licensing.Keys (under the key itself).
	/// </summary>
	internal static class evvaa
	{
		private static readonly Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.Ordinal);

		/// <summary>Registers a key under a name; returns the error, or null.</summary>
		public static Exception notyt(string name, string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return new ArgumentException("The licence key is empty.", "key");
			}
			lock (keys)
			{
				keys[name ?? string.Empty] = key;
			}
			return null;
		}

		/// <summary>Removes the key registered under a name.</summary>
		public static void ccndr(string name)
		{
			lock (keys)
			{
				keys.Remove(name ?? string.Empty);
			}
		}

		/// <summary>The key set through Licensing.Key, else the first one added to Licensing.Keys, else null.</summary>
		public static string GetKey()
		{
			lock (keys)
			{
				string key;
				if (keys.TryGetValue(string.Empty, out key))
				{
					return key;
				}
				foreach (string value in keys.Values)
				{
					return value;
				}
				return null;
			}
		}
	}
}

namespace Rebex.TerminalEmulation
{
	internal static class LicenseKey
	{
		/// <summary>The licence key the application registered, or null.</summary>
		public static string Get()
		{
			return bbttu.evvaa.GetKey();
		}
	}

	internal sealed class LicenseGuardException : Exception
	{
		public LicenseGuardException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Refuses to let the terminal run without a valid licence key.
	/// </summary>
	internal static class LicenseGuard
	{
		public static void Verify(string key)
		{
			if (key == null)
			{
				throw new LicenseGuardException("No licence key has been set. Set Licensing.Key before creating a terminal.");
			}
			// The format and signature of the maker's keys are not part of this code, so no key
			// can be shown to be valid.
			throw new LicenseGuardException("The licence key could not be verified.");
		}
	}
}
