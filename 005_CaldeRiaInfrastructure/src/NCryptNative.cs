/*
 * Declares Windows CNG key-storage calls from ncrypt.dll, where a provider handle from
 * NCryptOpenStorageProvider feeds NCryptImportKey, whose key handle feeds NCryptEncrypt. Both
 * handle types free their native object through NCryptFreeObject, and ThrowOnError turns returned
 * status codes into exceptions.
 */
using System;
using System.Runtime.InteropServices;

internal static class NCryptNative {
	[System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptFreeObject")]
	public static extern uint NCryptFreeObject(nint handle);

	/// <summary>
	/// When output is null, CNG writes only the required size to resultSize, so a caller can size
	/// the buffer first.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptEncrypt")]
	public static extern uint NCryptEncrypt(SafeKeyHandle key, [MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputSize, nint paddingInfo, [MarshalAs(UnmanagedType.LPArray)] byte[] output, int outputSize, out int resultSize, int flags);

	[System.Runtime.InteropServices.DllImport("ncrypt.dll", CharSet = CharSet.Unicode, EntryPoint = "NCryptImportKey")]
	public static extern uint NCryptImportKey(SafeProviderHandle provider, nint importKey, string blobType, nint parameterList, out SafeKeyHandle key, [MarshalAs(UnmanagedType.LPArray)] byte[] data, int dataSize, uint flags);

	[System.Runtime.InteropServices.DllImport("ncrypt.dll", CharSet = CharSet.Unicode, EntryPoint = "NCryptOpenStorageProvider")]
	public static extern uint NCryptOpenStorageProvider(out SafeProviderHandle provider, string providerName, uint flags);

	/// <summary>
	/// Zero means success; any other status is thrown with its decimal value as the message text.
	/// </summary>
	public static void ThrowOnError(uint status) {
		if (status != 0u) {
			uint error = status;
			throw new InvalidOperationException(error.ToString());
		}
	}

	[System.Security.SecurityCritical]
	public sealed class SafeKeyHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid {
		/// <summary>
		/// Passing true makes the handle owned, so it is freed on dispose or finalization.
		/// </summary>
		public SafeKeyHandle() : base(true) {
		}
		/// <summary>
		/// Only zero counts as invalid here, so a handle of -1 still reaches ReleaseHandle.
		/// </summary>
		public override bool IsInvalid {
			get {
				return handle == IntPtr.Zero;
			}
		}

		protected override bool ReleaseHandle() {
			return NCryptNative.NCryptFreeObject(handle) == 0;
		}
	}

	[System.Security.SecurityCritical]
	public sealed class SafeProviderHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid {
		public SafeProviderHandle() : base(true) {
		}
		public override bool IsInvalid {
			get {
				return handle == IntPtr.Zero;
			}
		}

		/// <summary>
		/// Release succeeds only when NCryptFreeObject returns status zero.
		/// </summary>
		protected override bool ReleaseHandle() {
			return NCryptNative.NCryptFreeObject(handle) == 0;
		}
	}


	public struct KeyInfo {
		public uint Flags;
		public int Length;
		public int Offset;
		public int Reserved;
		public int Tag;
		public int Capacity;
	}
}
