/*
 * Declares Windows CNG (ncrypt.dll) calls for opening a key storage provider, importing a key
 * blob, encrypting with the imported key, and freeing CNG objects. The provider handle from
 * OpenStorageProvider is passed to ImportKey, whose key handle is then passed to Encrypt. Both
 * handle classes free their object through FreeObject when disposed or finalized, and nonzero
 * status codes are meant to go through ThrowOnError.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace CaldeRia.Infrastructure.Wallet
{
    internal static class NCryptNative
    {
        public static void ThrowOnError(uint status)
        {
            // Any nonzero status counts as failure, and the exception message is only the status
            // in decimal, e.g. status 5 gives "5".
            if (status != 0u)
            {
                uint errorCode = status;
                throw new InvalidOperationException(errorCode.ToString());
            }
        }

        [SecurityCritical]
        public sealed class SafeNCryptKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            public SafeNCryptKeyHandle() : base(true)
            {
            }

            /// <summary>
            /// Only a zero handle counts as invalid here, so unlike the base class a handle of -1
            /// would still be released.
            /// </summary>
            public override bool IsInvalid
            {
                get
                {
                    return (handle == IntPtr.Zero);
                }
            }

            /// <summary>
            /// Release succeeds only when NCryptFreeObject returns status 0.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                return (NCryptNative.FreeObject(this.handle) == 0);
            }
        }

        [SecurityCritical]
        public sealed class SafeNCryptProviderHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            public SafeNCryptProviderHandle() : base(true)
            {
            }

            public override bool IsInvalid
            {
                get
                {
                    return (handle == IntPtr.Zero);
                }
            }

            protected override bool ReleaseHandle()
            {
                return (NCryptNative.FreeObject(this.handle) == 0);
            }
        }

        /// <summary>
        /// Sequential layout keeps the fields in declaration order so the struct matches the native
        /// RSA blob header; the length fields give the sizes of the key bytes that follow it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RsaKeyBlob
        {
            public uint Magic;
            public int BitLength;
            public int PublicExponentLength;
            public int ModulusLength;
            public int Prime1Length;
            public int Prime2Length;
        }

        /// <summary>
        /// outputSize is the capacity of output, and resultSize receives the number of bytes
        /// actually written.
        /// </summary>
        [DllImport("ncrypt.dll", EntryPoint="NCryptEncrypt")]
        public static extern uint Encrypt([In] NCryptNative.SafeNCryptKeyHandle key, [MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputSize, IntPtr paddingInfo, [MarshalAs(UnmanagedType.LPArray), In, Out] byte[] output, int outputSize, out int resultSize, int flags);
        [DllImport("ncrypt.dll", EntryPoint="NCryptFreeObject")]
        public static extern uint FreeObject(IntPtr handle);
        [DllImport("ncrypt.dll", EntryPoint="NCryptImportKey", CharSet=CharSet.Unicode)]
        public static extern uint ImportKey([In] NCryptNative.SafeNCryptProviderHandle provider, IntPtr importKey, [MarshalAs(UnmanagedType.LPWStr)] string blobType, IntPtr parameterList, out NCryptNative.SafeNCryptKeyHandle key, [MarshalAs(UnmanagedType.LPArray), In, Out] byte[] data, int dataSize, uint flags);
        [DllImport("ncrypt.dll", EntryPoint="NCryptOpenStorageProvider", CharSet=CharSet.Unicode)]
        public static extern uint OpenStorageProvider(out NCryptNative.SafeNCryptProviderHandle provider, [MarshalAs(UnmanagedType.LPWStr)] string providerName, uint flags);
    }
}
