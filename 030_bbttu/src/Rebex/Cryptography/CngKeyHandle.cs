/*
 * Wraps a Windows CNG (NCrypt) key handle and exposes it through KeyHandle for hash signing, RSA
 * decryption, public and private export, deletion, existence checks and importing a PKCS#8 key
 * pair. A handle is obtained either from OpenCng, which opens a storage provider and a named key
 * described by CspParameters, or from ImportKeyPair, which persists a key under a name and then
 * reopens it through OpenCng. The constructor reads the key's algorithm group once, and that
 * cached algorithm picks the signing, decryption and export paths. Native queries mostly use two
 * calls: the first learns the output size, the second fills a buffer of that size. A handle that
 * owns its native objects frees the key and provider on cleanup, skipping the key after a
 * successful delete.
 */
namespace Rebex.Cryptography
{
    using Rebex.Security.Certificates;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;
    using System;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;

    [SecuritySafeCritical, CriticalPlatform("windows")]
    internal class CngKeyHandle : KeyHandle
    {
        /// <summary>
        /// Formatted with the KeyAlgorithmInfo that PerformExport could not match to a CNG-capable
        /// format.
        /// </summary>
        private const string ErrorNoParserFoundForPrivateKeyFormat = "Could not find parser for the: {0}";
        /// <summary>
        /// Prefix joined with the key size in bits to name a NIST prime curve when the public blob
        /// carries no curve name.
        /// </summary>
        private const string NistP = "nistp";
        /// <summary>
        /// Set once in the constructor from the key's "Algorithm Group" property; the value -1
        /// stands for any group not mapped there.
        /// </summary>
        private readonly AsymmetricKeyAlgorithmId fAlgorithm;
        private readonly IntPtr fHandle;
        /// <summary>
        /// When false, Cleanup leaves both native handles alone, so the caller keeps responsibility
        /// for freeing them.
        /// </summary>
        private readonly bool fOwnsHandle;
        private readonly IntPtr fProvider;
        /// <summary>
        /// Set only after NCryptDeleteKey succeeds; that call releases the key handle itself, so
        /// Cleanup must not free it again.
        /// </summary>
        private bool fDeleted;

        /// <summary>
        /// The handle is assigned before the property read below, because ReadStringProperty
        /// queries the key through fHandle.
        /// </summary>
        public CngKeyHandle(IntPtr handle, IntPtr provider, Func<CspParameters> getInfo, bool ownsHandle) : base(getInfo)
        {
            this.fHandle = handle;
            this.fProvider = provider;
            this.fOwnsHandle = ownsHandle;
            string str = this.ReadStringProperty("Algorithm Group");
            if (str == "RSA")
            {
                this.fAlgorithm = AsymmetricKeyAlgorithmId.RSA;
            }
            else if (str == "DSA")
            {
                this.fAlgorithm = AsymmetricKeyAlgorithmId.DSA;
            }
            else if (str == "ECDSA")
            {
                this.fAlgorithm = AsymmetricKeyAlgorithmId.ECDsa;
            }
            else if (str == "ECDH")
            {
                this.fAlgorithm = AsymmetricKeyAlgorithmId.ECDH;
            }
            else if (str == "DH")
            {
                this.fAlgorithm = AsymmetricKeyAlgorithmId.DiffieHellman;
            }
            else
            {
                // No enum case matches -1, so CanGenerateSignature and KeyCanDecrypt both return
                // false for such keys.
                this.fAlgorithm = (AsymmetricKeyAlgorithmId) (-1);
            }
        }

        public static bool IsSupported
        {
            get
            {
                // Both conditions must hold: the native CNG entry points must be available and the
                // platform must be Windows.
                return Native.IsCngAvailable && Platform.IsWindows;
            }
        }

        /// <summary>
        /// Returns an owning handle for the named key. When throwOnErrors is false, any failure
        /// yields null instead of an exception.
        /// </summary>
        public static CngKeyHandle OpenCng(CspParameters parameters, bool silent, bool throwOnErrors)
        {
            // Provider type 0 marks CNG parameters here; GetStorageParameters builds its
            // CspParameters with type 0 so they pass this check.
            if (parameters.ProviderType != 0)
            {
                if (!throwOnErrors)
                {
                    return null;
                }
                throw new CryptographicException("Not a CNG key.");
            }
            IntPtr provider;
            int result = Native.NCryptOpenStorageProvider(out provider, parameters.ProviderName, 0);
            try
            {
                if (result != 0)
                {
                    if (!throwOnErrors)
                    {
                        return null;
                    }
                    throw new CryptographicException(Resources.Format("Unable to open CNG key storage provider (0x{0:X8}).", new object[] { result }));
                }
                int flags = 0;
                if (silent)
                {
                    // The same 0x40 bit that PerformDelete and PerformKeyExport set when silent is
                    // requested.
                    flags |= 0x40;
                }
                if ((parameters.Flags & CspProviderFlags.UseMachineKeyStore) != 0)
                {
                    flags |= 0x20;
                }
                IntPtr key;
                result = Native.NCryptOpenKey(provider, out key, parameters.KeyContainerName, parameters.KeyNumber, flags);
                if (result != 0)
                {
                    if (!throwOnErrors)
                    {
                        return null;
                    }
                    throw new CryptographicException(Resources.Format("Unable to open CNG key (0x{0:X8}).", new object[] { result }));
                }
                // Clearing the local hands provider ownership to the new handle, so the finally
                // block frees the provider only on the failure paths.
                IntPtr ownedProvider = provider;
                provider = IntPtr.Zero;
                return new CngKeyHandle(key, ownedProvider, () => parameters, true);
            }
            finally
            {
                if (provider != IntPtr.Zero)
                {
                    FreeHandle(provider);
                }
            }
        }

        /// <summary>
        /// Frees native objects only for owning handles; the provider is released even when the key
        /// was already removed by PerformDelete.
        /// </summary>
        private void Cleanup()
        {
            if (!this.fOwnsHandle)
            {
                return;
            }
            if (this.fHandle != IntPtr.Zero && !this.fDeleted)
            {
                Native.NCryptFreeObject(this.fHandle);
            }
            if (this.fProvider != IntPtr.Zero)
            {
                Native.NCryptFreeObject(this.fProvider);
            }
        }

        /// <summary>
        /// Imports the key into the software key storage provider under options.Name, sets its
        /// export policy and finalizes it; the native handles are closed again, and ImportKeyPair
        /// reopens the key by name afterwards.
        /// </summary>
        private static void CngImportKeyPair(PrivateKeyInfo privateKey, PrivateKeyOptions options)
        {
            IntPtr hObject = IntPtr.Zero;
            IntPtr zero = IntPtr.Zero;
            try
            {
                string name = options.Name;
                byte[] buffer = GetEncodedPrivateKey(privateKey);
                // The key name travels as an NCrypt parameter buffer, which is what gives the
                // imported key a name it can later be reopened by.
                NCryptParameter keyName = new NCryptParameter(NCryptInterop.BufferType.PkcsKeyName, name);
                NCryptParameterList parameterList = new NCryptParameterList(new NCryptParameter[] { keyName });
                try
                {
                    zero = GetProvider();
                    NCryptInterop.BufferDesc pParameterList = parameterList.GetBufferDesc();
                    // The fixed flags 0x440 include the 0x40 bit used as the silent flag elsewhere
                    // in this class; options may add more bits.
                    uint num3 = 0x440 | options.GetImportFlags();
                    Native.CheckReturnValue(Native.NCryptImportKey(zero, IntPtr.Zero, "PKCS8_PRIVATEKEY", ref pParameterList, out hObject, buffer, buffer.Length, num3));
                }
                finally
                {
                    if (parameterList != null)
                    {
                        ((IDisposable) parameterList).Dispose();
                    }
                }
                // The export policy is set on the imported key before FinalizeKey, so it is part
                // of the key when finalization happens.
                SetAllowPlaintextExportProperty(hObject);
                FinalizeKey(hObject);
            }
            finally
            {
                // Both handles are freed here whether the import succeeded or threw; a handle
                // still at IntPtr.Zero was never opened.
                if (hObject != IntPtr.Zero)
                {
                    FreeHandle(hObject);
                }
                if (zero != IntPtr.Zero)
                {
                    FreeHandle(zero);
                }
            }
        }

        private static void FreeHandle(IntPtr handle)
        {
            Native.CheckReturnValue(Native.NCryptFreeObject(handle));
        }

        private static IntPtr GetProvider()
        {
            IntPtr ptr;
            // Uses the same provider name that GetStorageParameters puts into CspParameters, so
            // the key imported here is the one OpenCng later finds.
            Native.CheckReturnValue(Native.NCryptOpenStorageProvider(out ptr, "Microsoft Software Key Storage Provider", 0));
            return ptr;
        }

        /// <summary>
        /// Describes the key written by CngImportKeyPair: provider type 0, the software provider,
        /// the key name from options, and the machine store flag when requested.
        /// </summary>
        private static CspParameters GetStorageParameters(PrivateKeyOptions options)
        {
            CspParameters parameters = new CspParameters(0, "Microsoft Software Key Storage Provider", options.Name);
            if (options.UseMachineKeyStore)
            {
                parameters.Flags |= CspProviderFlags.UseMachineKeyStore;
            }
            // KeyNumber is passed to NCryptOpenKey as its legacy key-spec argument, which is 0
            // here.
            parameters.KeyNumber = 0;
            return parameters;
        }

        private static void FinalizeKey(IntPtr key)
        {
            Native.CheckReturnValue(Native.NCryptFinalizeKey(key, 0));
        }

        private static void SetAllowPlaintextExportProperty(IntPtr key)
        {
            // The policy value is the integer 3 encoded by BitConverter as a 4-byte array, which
            // is the buffer NCryptSetProperty receives.
            byte[] bytes = BitConverter.GetBytes(3);
            Native.CheckReturnValue(Native.NCryptSetProperty(key, "Export Policy", bytes, bytes.Length, 0));
        }

        private static byte[] GetEncodedPrivateKey(PrivateKeyInfo privateKey)
        {
            MemoryStream stream = new MemoryStream();
            // Serializes the key as unencrypted PKCS#8, the "PKCS8_PRIVATEKEY" blob format that
            // NCryptImportKey is given.
            privateKey.Save(stream, null, PrivateKeyFormat.RawPkcs8);
            return stream.ToArray();
        }

        /// <summary>
        /// Only answers whether GenerateSignature would accept the options; it does not touch the
        /// native key.
        /// </summary>
        public override bool CanGenerateSignature(SigningOptions options)
        {
            switch (this.fAlgorithm)
            {
                case AsymmetricKeyAlgorithmId.RSA:
                    // RSA accepts PKCS#1 with any hash, or PSS only when the message hash and the
                    // MGF hash are equal, mirroring the checks in GenerateSignature.
                    if ((options.PaddingScheme != PaddingScheme.Pkcs1) && ((options.PaddingScheme != PaddingScheme.Pss) || (options.HashAlgorithm != options.MgfHashAlgorithm)))
                    {
                        return false;
                    }
                    break;

                case AsymmetricKeyAlgorithmId.DSA:
                case AsymmetricKeyAlgorithmId.ECDsa:
                    if (options.PaddingScheme != PaddingScheme.Der)
                    {
                        return false;
                    }
                    if (options.HashAlgorithm == SignatureHashAlgorithm.Unknown)
                    {
                        return false;
                    }
                    break;

                default:
                    return false;
            }
            SignatureHashAlgorithm algorithm = options.HashAlgorithm;
            // After the per-algorithm checks, the hash must be Unknown, SHA1, SHA256, SHA384 or
            // SHA512; for example MD5 is rejected here.
            if (((algorithm != SignatureHashAlgorithm.Unknown) && (algorithm != SignatureHashAlgorithm.SHA1)) && (((algorithm != SignatureHashAlgorithm.SHA256) && (algorithm != SignatureHashAlgorithm.SHA384)) && (algorithm != SignatureHashAlgorithm.SHA512)))
            {
                return false;
            }
            return true;
        }

        [SecuritySafeCritical]
        public override byte[] GenerateSignature(byte[] hash, SigningOptions options)
        {
            this.EnsureSafeContext();
            // The input is an already computed hash; for RSA/PKCS#1 the hash algorithm's enum name
            // is handed to CNG as the algorithm identifier.
            SignatureHashAlgorithm hashAlgorithm = options.HashAlgorithm;
            if (hashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
            {
                throw new CryptographicException("MD5SHA1 signatures are not supported for CNG keys.");
            }
            IDisposable disposable = null;
            try
            {
                PaddingScheme paddingScheme = options.PaddingScheme;
                IntPtr paddingInfo;
                int flags;
                if (this.fAlgorithm == AsymmetricKeyAlgorithmId.RSA)
                {
                    if (paddingScheme == PaddingScheme.Pkcs1)
                    {
                        // Builds a padding-info block of one pointer followed by a UTF-16
                        // NUL-terminated name; on a 64-bit process SHA256 gives 8 + 14 = 22 bytes,
                        // with the pointer at offset 0 holding the buffer address plus 8.
                        byte[] bytes = Encoding.Unicode.GetBytes(hashAlgorithm.ToString() + "\0");
                        UnmanagedBuffer info = new UnmanagedBuffer(IntPtr.Size + bytes.Length);
                        // Kept in disposable so the finally block frees the unmanaged buffer after
                        // the native call, on success or failure.
                        disposable = info;
                        IntPtr pointer = info.GetPointer();
                        info.WriteIntPtr(0, new IntPtr(pointer.ToInt64() + IntPtr.Size));
                        info.WriteBytes(bytes, 0, bytes.Length, IntPtr.Size);
                        paddingInfo = info.GetPointer();
                        flags = 2;
                    }
                    else if (paddingScheme == PaddingScheme.Pss)
                    {
                        if (options.HashAlgorithm != options.MgfHashAlgorithm)
                        {
                            throw new CryptographicException("RSA/PSS with mismatched hash algorithms is not supported for this key.");
                        }
                        // Flags 2 and 8 are the values this method pairs with PKCS#1 and PSS
                        // padding info respectively.
                        NCryptPssPaddingInfo info2 = new NCryptPssPaddingInfo(options.HashAlgorithm, options.SaltLength);
                        disposable = info2;
                        paddingInfo = (IntPtr) info2;
                        flags = 8;
                    }
                    else
                    {
                        throw new CryptographicException("Padding scheme is not supported for this algorithm.");
                    }
                }
                else
                {
                    // DSA and ECDSA keys sign with no padding info and flags 0;
                    // CanGenerateSignature only approves them with the Der scheme.
                    if (paddingScheme != PaddingScheme.Der)
                    {
                        throw new CryptographicException("Padding scheme is not supported for this algorithm.");
                    }
                    paddingInfo = IntPtr.Zero;
                    flags = 0;
                }
                int num3;
                // First call passes a null output buffer and only reports the needed signature
                // length in num3.
                int num = Native.NCryptSignHash(this.fHandle, paddingInfo, hash, hash.Length, null, 0, out num3, flags);
                if (num != 0)
                {
                    throw new CryptographicException(Resources.Format("Unable to prepare to sign hash using CNG key (0x{0:X8}).", new object[] { num }));
                }
                byte[] destinationArray = new byte[num3];
                num = Native.NCryptSignHash(this.fHandle, paddingInfo, hash, hash.Length, destinationArray, num3, out num3, flags);
                if (num != 0)
                {
                    throw new CryptographicException(Resources.Format("Unable to sign hash using CNG key (0x{0:X8}).", new object[] { num }));
                }
                // Trimmed to the length reported by the second call, which may be shorter than the
                // size from the first call.
                destinationArray = ArrayHelper.Copy(destinationArray, 0, num3);
                return destinationArray;
            }
            finally
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Only RSA keys decrypt, and the data hash and padding hash must be equal, matching the
        /// OAEP check in PerformDecryption.
        /// </summary>
        public override bool KeyCanDecrypt(DecryptionOptions options)
        {
            if (this.fAlgorithm != AsymmetricKeyAlgorithmId.RSA)
            {
                return false;
            }
            return (options.HashAlgorithm == options.PaddingHashAlgorithm);
        }

        [SecuritySafeCritical]
        public override byte[] PerformDecryption(byte[] data, DecryptionOptions options)
        {
            this.EnsureSafeContext();
            if (this.fAlgorithm != AsymmetricKeyAlgorithmId.RSA)
            {
                throw new CryptographicException("Decryption is only supported with RSA algorithm.");
            }
            // PKCS#1 decryption passes no padding info with flag 2; OAEP builds padding info from
            // the hash and label with flag 4.
            NCryptOaepPaddingInfo disposable;
            int flags;
            EncryptionParameterSet parameters = options.Parameters;
            if (parameters == EncryptionParameterSet.Pkcs1)
            {
                disposable = null;
                flags = 2;
            }
            else if (parameters == EncryptionParameterSet.Oaep)
            {
                if (options.HashAlgorithm != options.PaddingHashAlgorithm)
                {
                    throw new CryptographicException("RSA/OAEP with mismatched hash algorithms is not supported for this key.");
                }
                disposable = new NCryptOaepPaddingInfo(options.PaddingHashAlgorithm, options.PaddingLabel);
                flags = 4;
            }
            else
            {
                throw new CryptographicException("Padding scheme is not supported for this algorithm.");
            }
            try
            {
                // The padding-info object converts to the native pointer passed to NCryptDecrypt;
                // PKCS#1 passes a null pointer.
                IntPtr zero = (disposable != null) ? (IntPtr) disposable : IntPtr.Zero;
                this.EnsureSafeContext();
                int num = -1;
                // num starts at -1 so a size query that reports no valid length is caught by the
                // num < 0 check.
                int pcbResult = Native.NCryptDecrypt(this.fHandle, data, data.Length, zero, null, 0, out num, flags);
                if ((pcbResult != 0) || (num < 0))
                {
                    throw new CryptographicException(Resources.Format("Unable to decrypt value using CNG key (0x{0:X8}).", new object[] { pcbResult }));
                }
                byte[] destinationArray = new byte[num];
                pcbResult = Native.NCryptDecrypt(this.fHandle, data, data.Length, zero, destinationArray, num, out num, flags);
                if (pcbResult != 0)
                {
                    throw new CryptographicException(Resources.Format("Unable to decrypt value using CNG key (0x{0:X8}).", new object[] { pcbResult }));
                }
                // The second call reports the actual plaintext length, so the buffer is cut down
                // to it.
                destinationArray = ArrayHelper.Copy(destinationArray, 0, num);
                return destinationArray;
            }
            finally
            {
                if (disposable != null)
                {
                    ((IDisposable) disposable).Dispose();
                }
            }
        }

        /// <summary>
        /// On failure with throwOnErrors false the method returns quietly and the handle stays open
        /// and usable.
        /// </summary>
        public void PerformDelete(bool silent, bool throwOnErrors)
        {
            this.EnsureSafeContext();
            int flags = silent ? 0x40 : 0;
            int num = Native.NCryptDeleteKey(this.fHandle, flags);
            if (num != 0)
            {
                if (throwOnErrors)
                {
                    throw new CryptographicException(Resources.Format("Unable to delete CNG key (0x{0:X8}).", new object[] { num }));
                }
                return;
            }
            // fDeleted must be set before Dispose so Cleanup skips the key handle that
            // NCryptDeleteKey already released.
            this.fDeleted = true;
            this.Dispose();
        }

        /// <summary>
        /// Opens silently and without exceptions, so true means the key opened; the temporary
        /// handle is disposed right away.
        /// </summary>
        public static bool PerformExists(CspParameters parameters)
        {
            CngKeyHandle handle = OpenCng(parameters, true, false);
            try
            {
                return (handle != null);
            }
            finally
            {
                if (handle != null)
                {
                    ((IDisposable) handle).Dispose();
                }
            }
        }

        public PublicKeyInfo PerformExport()
        {
            this.EnsureSafeContext();
            // Elliptic-curve keys (ECDSA and ECDH) export the ECC public blob; every other
            // algorithm uses the generic public blob.
            string str = this.IsEcc() ? "ECCPUBLICBLOB" : "PUBLICBLOB";
            byte[] data = this.PerformKeyExport(true, str);
            KeyAlgorithmInfo info = new KeyAlgorithmInfo();
            info.AlgorithmId = this.fAlgorithm;
            // The "Length" property is a 4-byte integer holding the key size in bits, read from
            // offset 0.
            info.KeySize = new int?(BitConverter.ToInt32(this.ReadProperty("Length"), 0));
            this.UnpackKeyAlgorithmParameters(data, info);
            // A format must be found for this algorithm info and must declare CNG support,
            // otherwise the blob cannot be parsed.
            KeyFormatProvider provider = KeyFormatProvider.Find(info);
            if ((provider == null) || !provider.Descriptor.SupportsCng)
            {
                throw new CryptographicException(Resources.Format(ErrorNoParserFoundForPrivateKeyFormat, new object[] { info }));
            }
            return provider.Descriptor.Format.ReadFromCngBlob(data);
        }

        /// <summary>
        /// Adds a curve name to info for ECC keys only; other algorithms leave it untouched.
        /// </summary>
        private void UnpackKeyAlgorithmParameters(byte[] data, KeyAlgorithmInfo info)
        {
            if (!this.IsEcc())
            {
                return;
            }
            // A generic-curve blob does not identify a NIST curve by size, so the curve name comes
            // from the key's "ECCCurveName" property, lowercased.
            if (EccBlobHelper.IsGenericCurveBlob(data))
            {
                info.CurveName = this.ReadStringProperty("ECCCurveName").ToLowerInvariant();
                return;
            }
            // Otherwise the name is derived from the key size: a 384-bit key gives "nistp384".
            info.CurveName = NistP + info.KeySize.ToString();
        }

        private bool IsEcc()
        {
            return ((this.fAlgorithm == AsymmetricKeyAlgorithmId.ECDsa) || (this.fAlgorithm == AsymmetricKeyAlgorithmId.ECDH));
        }

        [SecuritySafeCritical]
        public override PrivateKeyInfo PerformPrivateKeyExport(bool silent)
        {
            this.EnsureSafeContext();
            // RSA keys on Windows Vista (Vista or later but not Windows 7 or later) go through the
            // raw RSA blob path instead of PKCS#8 export.
            if ((this.fAlgorithm == AsymmetricKeyAlgorithmId.RSA) && Platform.IsWindowsVistaOrHigher && !Platform.IsWindows7OrHigher)
            {
                return this.PerformRawPrivateExport(silent);
            }
            byte[] buffer = this.PerformKeyExport(silent, "PKCS8_PRIVATEKEY");
            PrivateKeyInfo info = new PrivateKeyInfo();
            // Parses the exported PKCS#8 bytes into a PrivateKeyInfo without the size restriction
            // of the normal load path.
            info.LoadNoRestrictionOnSize(buffer, null);
            return info;
        }

        private PrivateKeyInfo PerformRawPrivateExport(bool silent)
        {
            // Exports the full private RSA blob and converts it to RSAParameters before rebuilding
            // the key with the managed RSA implementation.
            byte[] blobData = this.PerformKeyExport(silent, "RSAFULLPRIVATEBLOB");
            RSAParameters rSAParameters = RsaBlobFormat.Instance.Parse(blobData).GetRSAParameters();
            rSAParameters.D = null;
            // The managed rebuild is refused in FIPS-only mode, so this path throws there instead
            // of returning a key.
            if (CryptoHelper.UseFipsAlgorithmsOnly)
            {
                throw new CryptographicException("Unable to export RSA CNG private key on Windows Vista in FIPS-only mode.");
            }
            RSAManaged rsa = new RSAManaged();
            rsa.ImportParameters(rSAParameters);
            return new PrivateKeyInfo(rsa.ExportParameters(true));
        }

        [SecuritySafeCritical]
        protected override void SafeCleanup()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Imports the key, then reopens it by name with silent true and throwOnErrors true, so the
        /// result is never null: it is a handle or an exception.
        /// </summary>
        internal static CngKeyHandle ImportKeyPair(PrivateKeyInfo privateKey, PrivateKeyOptions options)
        {
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }
            CngImportKeyPair(privateKey, options);
            return OpenCng(GetStorageParameters(options), true, true);
        }

        /// <summary>
        /// Two-call read: the first call with a null buffer reports the size, the second fills a
        /// buffer of that size.
        /// </summary>
        private byte[] ReadProperty(string name)
        {
            this.EnsureSafeContext();
            int size = -1;
            // size starts at -1 so a query that returns no valid size is treated as a failure
            // along with a non-zero status.
            int result = Native.NCryptGetProperty(this.fHandle, name, null, 0, out size, 0);
            if ((result != 0) || (size < 0))
            {
                throw new CryptographicException(Resources.Format("Unable to get CNG key property (0x{0:X8}).", new object[] { result }));
            }
            byte[] buffer = new byte[size];
            result = Native.NCryptGetProperty(this.fHandle, name, buffer, size, out size, 0);
            if (result != 0)
            {
                throw new CryptographicException(Resources.Format("Unable to get CNG key property (0x{0:X8}).", new object[] { result }));
            }
            // Trimmed to the size reported by the second call.
            buffer = ArrayHelper.Copy(buffer, 0, size);
            return buffer;
        }

        private string ReadStringProperty(string name)
        {
            byte[] bytes = this.ReadProperty(name);
            // Properties are UTF-16 and NUL-terminated; the 8 bytes of "RSA" plus a NUL decode to
            // "RSA" after the trailing NULs are trimmed.
            return Encoding.Unicode.GetString(bytes).TrimEnd('\0');
        }

        /// <summary>
        /// Exports the key as the given blob type using the same size-then-fill pattern; silent
        /// sets the 0x40 flag.
        /// </summary>
        private byte[] PerformKeyExport(bool silent, string blobType)
        {
            int flags = silent ? 0x40 : 0;
            int size;
            // A null output buffer makes this first call report only the required blob size.
            int result = Native.NCryptExportKey(this.fHandle, IntPtr.Zero, blobType, IntPtr.Zero, null, 0, out size, flags);
            if ((result != 0) || (size < 0))
            {
                throw new CryptographicException(Resources.Format("Unable to export CNG key (0x{0:X8}).", new object[] { result }));
            }
            byte[] buffer = new byte[size];
            result = Native.NCryptExportKey(this.fHandle, IntPtr.Zero, blobType, IntPtr.Zero, buffer, size, out size, flags);
            if (result != 0)
            {
                throw new CryptographicException(Resources.Format("Unable to export CNG key (0x{0:X8}).", new object[] { result }));
            }
            return buffer;
        }
    }
}
