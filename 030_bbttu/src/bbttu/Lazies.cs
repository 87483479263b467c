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

		/// <summary>Caches the result per argument (<see cref="Rebex.RebexPatcher.CacheFirstInvocation{TR, TA1}"/>).</summary>
		public static Func<TA1, TR> tjmbz<TR, TA1>(Func<TA1, TR> function)
		{
			return Rebex.RebexPatcher.CacheFirstInvocation(function);
		}

		/// <summary>Binds the first parameter (<see cref="Rebex.RebexPatcher"/>.BindFirstParam).</summary>
		public static Func<TA2, TA3, TA4, TR> jivht<TA1, TA2, TA3, TA4, TR>(Func<TA1, TA2, TA3, TA4, TR> function, TA1 p1)
		{
			return Rebex.RebexPatcher.BindFirstParam(function, p1);
		}

		public static Func<TA2, TA3, TR> hxmqj<TA1, TA2, TA3, TR>(Func<TA1, TA2, TA3, TR> function, TA1 p1)
		{
			return Rebex.RebexPatcher.BindFirstParam(function, p1);
		}

		public static Func<TA2, TR> lyknx<TA1, TA2, TR>(Func<TA1, TA2, TR> function, TA1 p1)
		{
			return Rebex.RebexPatcher.BindFirstParam(function, p1);
		}
	}
}
