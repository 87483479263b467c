using System;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// Represents a runtime error while working with <see cref="SspiAuthentication"/>.
	/// </summary>
	/// <remarks>
	/// You can use the <see cref="Exception.InnerException"/> property to find out the cause of the exception.
	/// See <see cref="SspiAuthentication.HRESULT"/> for more details.
	/// </remarks>
	public class SspiException : System.Runtime.InteropServices.ExternalException
	{
		/// <summary>
		/// Internal, so only this library raises it; errorCode becomes the ExternalException error
		/// code.
		/// </summary>
		internal SspiException(string message, int errorCode)
			: base(message, errorCode)
		{
		}
	}
}
