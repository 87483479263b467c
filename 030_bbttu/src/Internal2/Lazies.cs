using System;

namespace bbttu
{
	/// <summary>
	/// Builds functions that compute their value once and then return it to every caller.
	/// </summary>
	internal static class otjxd
	{
		public static Func<T> wwsbz<T>(Func<T> factory)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");
			Lazy<T> value = new Lazy<T>(factory);
			return () => value.Value;
		}
	}
}
