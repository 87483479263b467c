using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Authentication
{
	/// <summary>
	/// SSPI authentication (Windows security support provider interface).
	/// </summary>
	public class SspiAuthentication
	{
		[DllImport("secur32.dll")]
		internal static extern int DeleteSecurityContext(IntPtr phContext);

		[DllImport("secur32.dll")]
		internal static extern int FreeCredentialsHandle(IntPtr phCredential);
	}
}
