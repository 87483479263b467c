using System;
using System.Runtime.ExceptionServices;
using System.Security;

namespace bbttu
{
	/// <summary>
	/// Class ExceptionExtension.
	/// </summary>
	internal static class ExceptionExtension
	{
		/// <summary>
		/// Throws with stack trace.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public static void ThrowWithStackTrace(this Exception ex)
		{
			ThrowWithStackTraceI(ex);
		}

		/// <summary>
		/// Capture plus Throw keeps the exception's original stack trace and appends the rethrow
		/// point, whereas "throw ex" would reset it.
		/// </summary>
		[SecuritySafeCritical]
		private static void ThrowWithStackTraceI(Exception ex)
		{
			ExceptionDispatchInfo.Capture(ex).Throw();
		}
	}
}
