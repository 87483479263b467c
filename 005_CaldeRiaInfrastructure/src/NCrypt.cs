/// <summary>
/// Wraps Windows CNG calls from ncrypt.dll so managed code can open a key storage provider, import
/// a key blob into it, encrypt a buffer with the imported key and free native objects. Calls must
/// run in that order: the provider handle from NCryptOpenStorageProvider feeds NCryptImportKey,
/// whose key handle feeds NCryptEncrypt. Each call returns a status code, and ThrowIfFailed turns
/// any nonzero status into an InvalidOperationException whose message is just the number.
/// SafeKeyHandle and SafeProviderHandle own their native handles and release them through
/// NCryptFreeObject, reporting success only for status 0. Both override IsInvalid so that only zero
/// counts as invalid. RsaKeyBlob lays out the header of an RSA key blob: a magic value, the key bit
/// length, then the byte lengths of the exponent, modulus and two primes that follow it.
/// </summary>
internal static class NCrypt
{
    [System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptFreeObject")]
    public static extern uint NCryptFreeObject(System.IntPtr hObject);

    [System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptEncrypt")]
    public static extern uint NCryptEncrypt(SafeKeyHandle hKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]byte[] pbInput, int cbInput, System.IntPtr pPaddingInfo, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);

    [System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptImportKey", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern uint NCryptImportKey(SafeProviderHandle hProvider, System.IntPtr hImportKey, string pszBlobType, System.IntPtr pParameterList, out SafeKeyHandle phKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]byte[] pbData, int cbData, uint dwFlags);

    [System.Runtime.InteropServices.DllImport("ncrypt.dll", EntryPoint = "NCryptOpenStorageProvider", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern uint NCryptOpenStorageProvider(out SafeProviderHandle phProvider, string pszProviderName, uint dwFlags);
    public static void ThrowIfFailed(uint status)
    {
        if (status != 0)
        {
            var result = status;
            throw new System.InvalidOperationException(result.ToString());
        }
    }

    [System.Security.SecurityCriticalAttribute]
    public sealed class SafeKeyHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeKeyHandle() : base(true)
        {
        }

        public override bool IsInvalid => this.handle == System.IntPtr.Zero;
        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(this.handle) == 0;
        }
    }

    [System.Security.SecurityCriticalAttribute]
    public sealed class SafeProviderHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeProviderHandle() : base(true)
        {
        }

        public override bool IsInvalid => this.handle == System.IntPtr.Zero;
        protected override bool ReleaseHandle()
        {
            return NCryptFreeObject(this.handle) == 0;
        }
    }

    public struct RsaKeyBlob
    {
        public uint Magic;

        public int BitLength;

        public int PublicExponentLength;

        public int ModulusLength;

        public int Prime1Length;

        public int Prime2Length;
    }
}
