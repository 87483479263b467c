/*
 * Loads an assembly through Assembly.Load and keeps it in a lock-guarded dictionary keyed by the
 * exact name string, so repeat calls with that string return the cached Assembly.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security;

namespace bbttu
{
	internal static class AssemblyCache
	{
		private static System.Collections.Generic.Dictionary<string, System.Reflection.Assembly> loadedAssemblies =
			new System.Collections.Generic.Dictionary<string, System.Reflection.Assembly>();

		/// <summary>
		/// Loads an assembly by name and caches it for subsequent calls.
		/// </summary>
		public static System.Reflection.Assembly bfldz(string assemblyName)
		{
			lock (loadedAssemblies)
			{
				System.Reflection.Assembly assembly;
				if (loadedAssemblies.TryGetValue(assemblyName, out assembly))
					return assembly;

				// If Load throws, nothing is added, so a later call tries again.
				assembly = System.Reflection.Assembly.Load(assemblyName);
				loadedAssemblies.Add(assemblyName, assembly);
				return assembly;
			}
		}
	}
}
