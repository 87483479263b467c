using System;
using System.IO;
using System.Reflection;

namespace GARVARO.Infrastructure.Utils
{
	public static class AssemblyHelper
	{
		private static System.Version _version;

		public static Version GetVersion()
		{
			// The cached value is only set when a version was found, so with no entry assembly the
			// lookup repeats on each call and keeps returning null.
			if (_version == null)
			{
				_version = Assembly.GetEntryAssembly()?.GetName()?.Version;
			}

			return _version;
		}

		public static string GetVersionString()
		{
			Version version = GetVersion();
			if (version == null)
			{
				return string.Empty;
			}

			string buildVersion = string.Empty;
			if (version.Build != 0)
			{
				buildVersion = "." + version.Build;
			}

			return version.Major + "." + version.Minor + buildVersion;
		}

		public static string GetAssemblyCopyright()
		{
			object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
			if (attributes.Length == 0)
			{
				return string.Empty;
			}
			return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
		}

		public static string LoadTextResource(Type typeInAssemblyContainingResource, string resourceName)
		{
			string result = null;
			try
			{
				Assembly assembly = typeInAssemblyContainingResource.GetTypeInfo().Assembly;
				using (Stream stream = assembly.GetManifestResourceStream(resourceName))
				{
					// GetManifestResourceStream returns null for an unknown resource name, so a
					// missing resource yields null rather than an exception.
					if (stream != null)
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							result = reader.ReadToEnd();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Other failures are logged and swallowed, so the caller again gets null.
				Logger.LogException(ex, true, null, false, true);
			}

			return result;
		}
	}
}
