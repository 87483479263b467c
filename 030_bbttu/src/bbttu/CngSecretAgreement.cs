namespace bbttu
{
	using System;
	using System.Security;
	using System.Security.Cryptography;
	using System.Threading;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// A base class providing CNG based implementation of secret agreement algorithms.
	/// </summary>
	[SecuritySafeCritical]
	internal abstract class CngSecretAgreement : IDisposable, qwuda
	{
		/// <summary>
		/// NTSTATUS values that verification maps to a plain false result instead of an exception.
		/// </summary>
		private const uint StatusInvalidSignature = 0xC000A000;
		private const uint StatusInvalidParameter = 0xC000000D;

		/// <summary>
		/// The support lookup is wrapped by otjxd.tjmbz and keyed on algorithm name plus the
		/// FIPS-only flag, so changing the FIPS setting yields a different key.
		/// </summary>
		private static readonly Func<AlgorithmKey, unkor> supportByAlgorithm =
			otjxd.tjmbz<unkor, AlgorithmKey>(GetAlgorithmSupport);

		private zegqj.btzau keyHandle;
		private readonly int keySize;
		private readonly string algorithmName;
		/// <summary>
		/// The probe creates two real key pairs and derives a secret; ExecutionAndPublication
		/// ensures it runs at most once per process even under concurrent first access.
		/// </summary>
		private static readonly Lazy<bool> keyDerivationSupported = new Lazy<bool>(
			IsKeyDerivationSupported,
			LazyThreadSafetyMode
				.ExecutionAndPublication);

		private bool disposed;
		private bool hasPrivateKey;
		private bool hasKey;
		private byte[] rawKeyData;
		private PublicKeyAlgorithmDescriptor algorithmDescriptor;
		private readonly tmnfg keyFormatter;

		/// <summary>
		/// Indicates whether this algorithm can deal with the specified algorithm parameters.
		/// </summary>
		/// <remarks>Returns <see langword="true" />, if this algorithm will be able to sign using the specified algorithm parameters.
		/// <para>When this method returns <see langword="false" />, callers must use a different algorithm instance to handle
		/// the algorithm parameters.</para>
		/// </remarks>
		/// <param name="parameters">An <see cref="xvmkt" />
		/// instance that represents algorithm parameters.</param>
		public abstract bool phczx(xvmkt parameters);

		/// <summary>
		/// Passed as the import/export key handle argument when no wrapping key is used.
		/// </summary>
		private static readonly zegqj.btzau emptyKeyHandle = new zegqj.btzau();

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CngSecretAgreement"/> class.
		/// </summary>
		/// <param name="algorithmDescriptor">
		/// An <see cref="PublicKeyAlgorithmDescriptor" /> instance that
		/// describes the secret agreement algorithm to be implemented by this instance.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="algorithmDescriptor"/> is <b>null</b>.
		/// </exception>
		protected CngSecretAgreement(PublicKeyAlgorithmDescriptor algorithmDescriptor)
		{
			if (algorithmDescriptor == null)
				throw new ArgumentNullException(nameof(algorithmDescriptor));

			this.algorithmDescriptor = algorithmDescriptor;

			var registration = algorithmDescriptor.rnkbo;
			this.algorithmName = registration.Name;

			var descriptor = algorithmDescriptor.bvvja;
			this.keySize = descriptor.ameds.euomz;
			this.keyFormatter = descriptor.urzjz;
		}

		/// <summary>
		/// Gets the algorithm descriptor.
		/// </summary>
		public PublicKeyAlgorithmDescriptor qxmts
		{
			get
			{
				sebmc();
				return algorithmDescriptor;
			}
			private set
			{
				sebmc();
				algorithmDescriptor = value;
			}
		}

		/// <summary>
		/// Gets the ID of the asymmetric key algorithm used by this implementation.
		/// </summary>
		/// <value>
		/// The ID of the asymmetric key algorithm.
		/// </value>
		public virtual AsymmetricKeyAlgorithmId srwya
		{
			get
			{
				sebmc();
				return qxmts.rsxsh;
			}
		}

		/// <summary>
		/// Gets the name of this secret agreement algorithm.
		/// </summary>
		/// <value>
		/// The <see cref="string"/> containing the name of this secret agreement algorithm.
		/// </value>
		public virtual string khhzs
		{
			get
			{
				sebmc();
				return algorithmName;
			}
		}

		/// <summary>
		/// Gets the size of the key in bits.
		/// </summary>
		/// <value>
		/// The size of the key in bits.
		/// </value>
		public virtual int KeySize
		{
			get
			{
				sebmc();
				return keySize;
			}
		}

		/// <summary>
		/// Gets the formatter used to import and export keys in CNG format.
		/// </summary>
		public virtual tmnfg gaaqt
		{
			get
			{
				sebmc();
				return keyFormatter;
			}
		}

		/// <summary>
		/// Indicates whether a key is present.
		/// </summary>
		/// <value>
		/// <b>true</b> if a key is present; otherwise, <b>false</b>.
		/// </value>
		protected virtual bool bxuci
		{
			get
			{
				sebmc();
				return hasKey;
			}
			private set
			{
				sebmc();
				hasKey = value;
			}
		}

		/// <summary>
		/// Indicates whether the object contains a private key.
		/// </summary>
		/// <value>
		/// <b>true</b> if the object contains a private key; otherwise <b>false</b>.
		/// </value>
		protected virtual bool iiwhj
		{
			get
			{
				sebmc();
				return hasPrivateKey;
			}
			private set
			{
				sebmc();
				hasPrivateKey = value;
			}
		}

		/// <summary>
		/// Raw key data that was imported.
		/// </summary>
		protected virtual byte[] bujhr
		{
			get
			{
				sebmc();
				return rawKeyData;
			}
			set
			{
				sebmc();
				rawKeyData = value;
			}
		}

		/// <summary>
		/// Imports a public key blob.
		/// </summary>
		/// <param name="publicKeyBlob">The public key blob.</param>
		/// <exception cref="InvalidOperationException">A key is already present.</exception>
		public virtual void jfvqv(byte[] publicKeyBlob)
		{
			sebmc();
			// A key can be set only once per instance; re-importing throws instead of replacing
			// the handle.
			if (qvssb())
				tbetw();

			rrbgd(publicKeyBlob);
		}

		/// <summary>
		/// Imports key into the algorithm implementation.
		/// </summary>
		/// <param name="keyBlob">Key to be imported.</param>
		public virtual void lgchi(byte[] keyBlob)
		{
			sebmc();
			if (qvssb()) tbetw();
			xdgsg(keyBlob);
			// A copy is kept so later changes to the caller's array do not alter the stored raw
			// key.
			bujhr = (byte[])keyBlob.Clone();
			MarkKeyPairPresent();
		}

		/// <summary>
		/// Imports key from PKCS#8 object.
		/// </summary>
		/// <param name="privateKeyInfo">PKCS#8 format private key.</param>
		public virtual void ulhtu(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo)
		{
			sebmc();
			var keyBlob = gaaqt.iuauk(privateKeyInfo);
			lgchi(keyBlob);
		}

		/// <summary>
		/// Compares this algorithm parameters with another secret agreement object.
		/// </summary>
		/// <param name="parameters">The parameters to compare with.</param>
		/// <returns>
		/// Always <b>false</b>.
		/// </returns>
		public virtual bool tfwaj(ulokb parameters) => false;

		/// <inheritdoc />
		public void Dispose()
		{
			// Disposal runs before the flag is set, so sebmc does not throw during the release
			// itself.
			xadmp(true);
			disposed = true;
		}

		#region Getting and Setting Keys

		/// <summary>
		/// Initializes this implementation from a public key only.
		/// </summary>
		/// <param name="publicKeyInfo">The public key.</param>
		public virtual void tjgii(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo)
		{
			sebmc();
			if (qvssb())
				tbetw();

			var publicKeyBlob = gaaqt.ivobn(publicKeyInfo);
			rrbgd(publicKeyBlob);
		}

		/// <summary>
		/// Gets this key as a <see cref="Rebex.Security.Cryptography.Pkcs.PublicKeyInfo">public key</see>.
		/// </summary>
		/// <returns><see cref="Rebex.Security.Cryptography.Pkcs.PublicKeyInfo">public key</see> object.</returns>
		public virtual Rebex.Security.Cryptography.Pkcs.PublicKeyInfo eiasw()
		{
			sebmc();
			var publicKeyBlob = uunuo();
			return gaaqt.wgyds(publicKeyBlob);
		}

		/// <summary>
		/// Exports the key to a <see cref="Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo"/> object.
		/// </summary>
		/// <param name="includePublicKey">
		/// This parameter is ignored.
		/// </param>
		/// <returns>The key in PKCS#8 format.</returns>
		public virtual Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo backv(bool includePublicKey)
		{
			sebmc();
			var privateKeyBlob = bfjvi();
			return gaaqt.abxjl(privateKeyBlob);
		}

		/// <summary>
		/// Gets the CSP parameters, which are not available for CNG keys.
		/// </summary>
		/// <returns>Always <b>null</b>.</returns>
		public virtual CspParameters kfbim()
		{
			sebmc();
			return null;
		}

		#endregion Getting and Setting Keys

		/// <summary>
		/// Imports a public key blob and marks the key as public-only.
		/// </summary>
		/// <param name="blob">The public key blob.</param>
		protected void rrbgd(byte[] blob)
		{
			// Import comes first; if CNG rejects the blob, the key flags stay unchanged.
			gnebr(blob);
			bujhr = null;
			bxuci = true;
			iiwhj = false;
		}

		/// <summary>
		/// Signs the specified hash.
		/// </summary>
		/// <param name="hash">The hash.</param>
		/// <param name="signVerifyParameters">The signature parameters.</param>
		/// <returns>Computed signature.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="hash"/> is <b>null</b>.
		/// -or-
		/// <paramref name="signVerifyParameters"/> is <b>null</b>.
		/// </exception>
		protected virtual byte[] wkpeg(byte[] hash, xvmkt signVerifyParameters)
		{
			if (hash == null)
				throw new ArgumentNullException(nameof(hash));
			if (signVerifyParameters == null)
				throw new ArgumentNullException(nameof(signVerifyParameters));

			xpvwh();
			using (var paddingInfo = CreatePaddingInfo(signVerifyParameters))
			{
				int signatureLength;

				// The first call passes a null buffer to get the required signature length; the
				// second fills a buffer of that size.
				zegqj.fqxbx(zegqj.BCryptSignHash(
					keyHandle, paddingInfo.PaddingInfoPointer, hash, hash.Length,
					null, 0, out signatureLength, paddingInfo.Flags));

				var signature = new byte[signatureLength];

				zegqj.fqxbx(zegqj.BCryptSignHash(
					keyHandle, paddingInfo.PaddingInfoPointer, hash, hash.Length,
					signature, signature.Length, out signatureLength, paddingInfo.Flags));

				return signature;
			}
		}

		/// <summary>
		/// Verifies the specified hash and signature.
		/// </summary>
		/// <param name="hash">The hash.</param>
		/// <param name="signature">The signature.</param>
		/// <param name="signVerifyParameters">The signature parameters.</param>
		/// <returns><b>true</b> if signature was verified, <c>false</c> otherwise.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="hash"/> is <b>null</b>.
		/// -or-
		/// <paramref name="signature"/> is <b>null</b>.
		/// -or-
		/// <paramref name="signVerifyParameters"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="CryptographicException">
		/// SHA-224 is requested -or- RSA/PSS with mismatched hash algorithms.
		/// </exception>
		protected virtual bool voebj(byte[] hash, byte[] signature, xvmkt signVerifyParameters)
		{
			if (hash == null)
				throw new ArgumentNullException(nameof(hash));
			if (signature == null)
				throw new ArgumentNullException(nameof(signature));
			if (signVerifyParameters == null)
				throw new ArgumentNullException(nameof(signVerifyParameters));

			dwlhi();
			using (var paddingInfo = CreatePaddingInfo(signVerifyParameters))
			{
				var returnValue = zegqj.BCryptVerifySignature(
					keyHandle, paddingInfo.PaddingInfoPointer, hash, hash.Length, signature, signature.Length, paddingInfo.Flags);
				// A bad signature or malformed input returns false; any other failure status is
				// passed to PublicKeyAlgorithmDescriptor's error check and may throw.
				switch (returnValue)
				{
					case StatusInvalidSignature:
					case StatusInvalidParameter:
						return false;
				}
				zegqj.fqxbx(returnValue);
				return true;
			}
		}

		/// <summary>
		/// Exports the key and its parameters to byte array.
		/// </summary>
		/// <returns>Exported key.</returns>
		protected virtual byte[] bfjvi() => ExportPrivateKeyBlob();

		/// <summary>
		/// Exports the public key and its components to byte array.
		/// </summary>
		/// <returns>Public key blob.</returns>
		protected virtual byte[] uunuo()
		{
			dwlhi();
			uint outputSize;
			// Same two-call size-then-fill pattern as signing; the size from the first call
			// becomes the buffer length.
			zegqj.fqxbx(zegqj.BCryptExportKey(keyHandle, emptyKeyHandle, GetPublicExportBlobType(), null, 0u, out outputSize, 0u));
			var blob = new byte[(int)outputSize];
			zegqj.fqxbx(zegqj.BCryptExportKey(keyHandle, emptyKeyHandle, GetPublicExportBlobType(), blob, outputSize, out outputSize, 0u));
			return blob;
		}

		/// <summary>
		/// Releases the key handle.
		/// </summary>
		/// <param name="disposing">If set to <b>true</b>, the CNG handle is destroyed.</param>
		protected virtual void xadmp(bool disposing)
		{
			if (disposing)
			{
				keyHandle?.Dispose();
			}
		}

		/// <summary>
		/// Calls BCryptGenerateKeyPair() to create a new key pair.
		/// </summary>
		/// <param name="parameter">The parameter passed on to <see cref="sepny"/>.</param>
		protected virtual void sobza(object parameter = null)
		{
			// keyHandle is assigned here before finalization, so a failure in sepny or
			// finalization leaves an unfinalized handle while the key flags stay false.
			var returnValue = zegqj.BCryptGenerateKeyPair((zegqj.xvqdo)algorithmDescriptor.oorcy, out keyHandle, KeySize, 0u);

			zegqj.fqxbx(returnValue);
			sepny(keyHandle, parameter);
			// Finalization must follow sepny, because CNG key properties such as curve or length
			// can only be set before the pair is finalized.
			zegqj.fqxbx(zegqj.BCryptFinalizeKeyPair(keyHandle, 0u));
			MarkKeyPairPresent();
		}

		/// <summary>
		/// If anything needs to be done with the newly created handle before the key pair is finalized, do it in this method.
		/// </summary>
		/// <param name="handle">The newly created handle.</param>
		/// <param name="parameter">The parameter that was passed to <see cref="sobza"/>.</param>
		protected virtual void sepny(zegqj.btzau handle, object parameter)
		{
		}

		/// <summary>
		/// Derives raw key material from the current key pair and the specified public key bytes.
		/// </summary>
		/// <param name="otherRawPublicKey">The other raw public key.</param>
		/// <returns>A new key material deriver.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="otherRawPublicKey"/> is <b>null</b>.
		/// </exception>
		protected virtual KeyMaterialDeriver arxbn(byte[] otherRawPublicKey)
		{
			if (otherRawPublicKey == null)
				throw new ArgumentNullException(nameof(otherRawPublicKey));

			xpvwh();

			var otherPublicKeyInfo = fpuev(otherRawPublicKey);

			using (var otherKeyImpl = qxmts.kzbif())
			{
				otherKeyImpl.jfvqv(otherPublicKeyInfo);

				// the native handle of otherKeyImpl is moved to the deriver

				var nativeKey = otherKeyImpl.keyHandle;
				otherKeyImpl.keyHandle = null;

				return new CngKeyMaterialDeriver(keyHandle, nativeKey);
			}
		}

		/// <summary>
		/// Encrypts the specified data.
		/// </summary>
		/// <param name="rgb">The byte array to be processed</param>
		/// <param name="parameters">The encryption parameters.</param>
		protected virtual byte[] ggfkt(byte[] rgb, ulokb parameters)
		{
			if (rgb == null)
				throw new ArgumentNullException(nameof(rgb));
			// Empty input returns an empty array without calling CNG or validating parameters.
			if (rgb.Length == 0)
				return new byte[] { };

			var implMethod = new zegqj.byiqp(zegqj.BCryptEncrypt);
			return ProcessData(rgb, parameters, implMethod);
		}

		/// <summary>
		/// Decrypts the specified data.
		/// </summary>
		/// <param name="rgb">The byte array to be processed</param>
		/// <param name="parameters">The decryption parameters.</param>
		protected byte[] ozkzn(byte[] rgb, ulokb parameters)
		{
			if (rgb == null)
				throw new ArgumentNullException(nameof(rgb));
			if (rgb.Length == 0)
				return new byte[] { };

			var implMethod = new zegqj.byiqp(zegqj.BCryptDecrypt);
			return ProcessData(rgb, parameters, implMethod);
		}

		/// <summary>
		/// Imports a key pair blob.
		/// </summary>
		/// <param name="keyBlob">The key pair blob.</param>
		protected virtual void xdgsg(byte[] keyBlob)
		{
			var returnValue = zegqj.BCryptImportKeyPair((zegqj.xvqdo)algorithmDescriptor.oorcy, emptyKeyHandle,
				GetPrivateImportBlobType(), out keyHandle, keyBlob, keyBlob.Length, 0u);
			zegqj.fqxbx(returnValue);
		}

		#region Private Methods

		private byte[] ProcessData(byte[] data, ulokb parameters, zegqj.byiqp cryptMethod)
		{
			// SHA-224 is rejected for every padding mode, not only OAEP.
			if (parameters.fsfnw == HashingAlgorithmId.SHA224)
				throw new CryptographicException("RSA/OAEP with SHA-224 is not supported for this key.");

			bool useOaep = parameters.ptmhb == twgtl.bfegd;
			xdfhj oaepPaddingInfo = null;
			if (useOaep)
			{
				if (parameters.ghnai != parameters.fsfnw)
					throw new CryptographicException(
						"RSA/OAEP with mismatched hash algorithms is not supported" +
						" for this key.");

				oaepPaddingInfo = new xdfhj(parameters.fsfnw, parameters.rarzv);
			}

			using (oaepPaddingInfo)
			{
				var paddingInfo = oaepPaddingInfo != null
					? (zegqj.wejep)oaepPaddingInfo
					: new zegqj.wejep(IntPtr.Zero);
				// The flag values are CNG constants: 4 selects OAEP and 2 selects PKCS#1 v1.5.
				uint dwFlags = useOaep ? 4u : 2u; // BCRYPT_PAD_OAEP : BCRYPT_PAD_PKCS1

				int dataOutLength;

				// Null output buffer first to learn the output length, then the real call; the
				// second call's reported length is used to trim the array.
				zegqj.fqxbx(cryptMethod(
					keyHandle, data, data.Length, paddingInfo, null, 0,
					null, 0, out dataOutLength, dwFlags));

				var output = new byte[dataOutLength];

				zegqj.fqxbx(cryptMethod(
					keyHandle, data, data.Length, paddingInfo, null, 0,
					output, dataOutLength, out dataOutLength, dwFlags));

				Array.Resize(ref output, dataOutLength);
				return output;
			}
		}

		/// <summary>
		/// Imports a public key blob.
		/// </summary>
		/// <param name="blob">The public key blob.</param>
		protected virtual void gnebr(byte[] blob)
		{
			var returnValue = zegqj.BCryptImportKeyPair((zegqj.xvqdo)algorithmDescriptor.oorcy, emptyKeyHandle,
				GetPublicImportBlobType(), out keyHandle, blob, blob.Length, 0u);
			zegqj.fqxbx(returnValue);
		}

		/// <summary>
		/// Ensures that a private key is available, generating a key pair if no key is present.
		/// </summary>
		protected virtual void xpvwh()
		{
			// An imported public key with no private part fails immediately, because dwlhi does
			// not generate when a key is present.
			if (qvssb())
				if (iiwhj)
					return;

			dwlhi();

			if (!iiwhj)
				throw new InvalidOperationException("Private key not available.");
		}

		/// <summary>
		/// Lazy initialization of the key if there is no key present.
		/// </summary>
		protected virtual void dwlhi()
		{
			sebmc(); // may be called from descendant's constructor
			if (qvssb())
				return;

			// With no key present, a fresh key pair is generated on first use, so exports or
			// operations on an empty instance create a random key.
			sobza(null);
		}

		/// <summary>
		/// Returns whether key is initialized or not.
		/// </summary>
		protected virtual bool qvssb()
		{
			sebmc();
			// The private-key flag counts as a key being present even when the general key flag is
			// clear.
			return bxuci || iiwhj;
		}

		/// <summary>
		/// Throws <see cref="ObjectDisposedException"/> if object is disposed.
		/// </summary>
		protected virtual void sebmc()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		#endregion Private Methods

		internal static unkor oxxhc(string algorithmName)
		{
			var key = new AlgorithmKey(algorithmName,
				CryptoHelper.UseFipsAlgorithmsOnly);
			return supportByAlgorithm(key);
		}

		#region Supported Secret Agreement Algorithms

		internal static bool toing() => keyDerivationSupported.Value;

		#endregion Supported Secret Agreement Algorithms

		#region Private Methods

		protected static void tbetw()
		{
			throw new InvalidOperationException("Key already present.");
		}

		private string GetPrivateExportBlobType() => qxmts.bvvja.xncie;

		private string GetPrivateImportBlobType() => qxmts.bvvja.xfjep;

		private void MarkKeyPairPresent()
		{
			bxuci = true;
			iiwhj = true;
		}

		private string GetPublicExportBlobType() => qxmts.bvvja.llnnw;

		private string GetPublicImportBlobType() => qxmts.bvvja.bdblq;

		private byte[] ExportPrivateKeyBlob()
		{
			xpvwh();
			uint outputSize;
			zegqj.fqxbx(zegqj.BCryptExportKey(
				keyHandle, emptyKeyHandle, GetPrivateExportBlobType(), null, 0u, out outputSize, 0u));
			var blob = new byte[(int)outputSize];
			zegqj.fqxbx(zegqj.BCryptExportKey(
				keyHandle, emptyKeyHandle, GetPrivateExportBlobType(), blob, outputSize,
				out outputSize, 0u));
			return blob;
		}

		private PaddingInfoScope CreatePaddingInfo(xvmkt signVerifyParameters)
		{
			// This padding kind uses no padding structure: a null pointer and zero flags.
			if (signVerifyParameters.eswht == qmnhn.rrswq)
				return new PaddingInfoScope(null, IntPtr.Zero, 0);

			if (signVerifyParameters.pxzts == Rebex.Security.Certificates.SignatureHashAlgorithm.SHA224)
				throw new CryptographicException("RSA/PSS with SHA-224 is not supported for this key.");

			if (signVerifyParameters.eswht == qmnhn.dlnts)
			{
				var pkcs1PaddingInfo = new qyqwh(signVerifyParameters.pxzts);
				// Flag 2 is the CNG PKCS#1 padding constant; the scope disposes the padding info
				// after the call.
				return new PaddingInfoScope(pkcs1PaddingInfo, pkcs1PaddingInfo.ywgah(), 2);
			}

			// PSS needs the message hash and the MGF hash to match; a mismatch throws instead of
			// being ignored.
			if (signVerifyParameters.pxzts != signVerifyParameters.zqzhz)
				throw new CryptographicException(
					"RSA/PSS with mismatched hash algorithms is not" +
					" supported for this key.");

			var pssPaddingInfo = new oxoba(signVerifyParameters.pxzts, signVerifyParameters.mcgjc);
			// Flag 8 is the CNG PSS padding constant.
			return new PaddingInfoScope(pssPaddingInfo, pssPaddingInfo.kqegn(), 8);
		}

		private ooipp GetBCryptAlgorithmName() => qxmts.bxddc;

		private static unkor GetAlgorithmSupport(AlgorithmKey key)
		{
			// If the CNG check on CryptoHelper fails, every algorithm reports itiyz without
			// looking at its descriptor.
			if (!CryptoHelper.cyefc)
				return unkor.itiyz;

			string name = key.AlgorithmName;
			PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.leosl(name);
			if (descriptor == null || !descriptor.dxupj)
				return unkor.itiyz;

			// Only names beginning with "ecdh-" depend on the one-time derivation probe; other
			// algorithms skip it.
			if (name.StartsWith("ecdh-", StringComparison.Ordinal))
			{
				if (!toing())
					return unkor.wzeun;
			}

			return unkor.qqpwm;
		}

		private static bool IsKeyDerivationSupported()
		{
			// The probe uses one fixed curve; its result applies to every "ecdh-" algorithm.
			PublicKeyAlgorithmDescriptor descriptor = PublicKeyAlgorithmDescriptor.leosl("ecdh-sha2-nistp256");
			if (descriptor == null || !descriptor.dxupj)
				return false;

			try
			{
				using (var localKey = new iduyd(descriptor))
				using (var otherKey = new iduyd(descriptor))
				{
					byte[] otherPublicKey = otherKey.eiasw().ToBytes();
					using (var deriver = localKey.estfl(otherPublicKey))
					{
						// "TRUNCATE" asks for the raw secret; the returned bytes are ignored,
						// since only success or failure matters.
						var parameters = new KeyDerivationParameters { KeyDerivationFunction = "TRUNCATE" };
						deriver.DeriveKeyMaterial(parameters);
						return true;
					}
				}
			}
			catch (CryptographicException)
			{
				// Only CryptographicException means the feature is unsupported; other exceptions
				// propagate out of the Lazy.
				return false;
			}
		}

		#endregion Private Methods

		/// <summary>
		/// Derives the raw shared secret from the current key pair and the specified public key.
		/// </summary>
		/// <param name="otherRawPublicKey">The other raw public key.</param>
		/// <returns>The shared secret in reversed byte order, or <b>null</b> if key derivation is not supported.</returns>
		protected virtual byte[] hjfqw(byte[] otherRawPublicKey)
		{
			if (!toing())
				return null;

			using (var deriver = arxbn(otherRawPublicKey))
			{
				var parameters = new KeyDerivationParameters { KeyDerivationFunction = "TRUNCATE" };
				byte[] sharedSecret = deriver.DeriveKeyMaterial(parameters);
				// CNG returns the TRUNCATE secret little-endian; reversing gives big-endian, e.g.
				// bytes 01 02 03 become 03 02 01.
				Array.Reverse(sharedSecret);
				return sharedSecret;
			}
		}

		/// <summary>
		/// Converts a raw public key to a public key blob (to be overridden by descendants that support key derivation).
		/// </summary>
		/// <param name="rawPublicKey">The raw public key.</param>
		/// <returns>The public key blob.</returns>
		/// <exception cref="CryptographicException">Key derivation is not supported.</exception>
		protected virtual byte[] fpuev(byte[] rawPublicKey)
		{
			throw new CryptographicException("Key derivation is not supported by this algorithm.");
		}

		private class PaddingInfoScope : IDisposable
		{
			private IDisposable paddingInfoObject;

			public uint Flags { get; private set; }

			public IntPtr PaddingInfoPointer { get; private set; }

			public PaddingInfoScope(IDisposable paddingInfo, IntPtr paddingInfoPtr, uint flags)
			{
				PaddingInfo = paddingInfo;
				this.PaddingInfoPointer = paddingInfoPtr;
				this.Flags = flags;
			}

			private IDisposable PaddingInfo
			{
				get => paddingInfoObject;
				set => paddingInfoObject = value;
			}

			public void Dispose()
			{
				// Scopes without padding info skip disposal, and a second Dispose does nothing.
				if (PaddingInfo != null)
				{
					PaddingInfo.Dispose();
					PaddingInfo = null;
					PaddingInfoPointer = IntPtr.Zero;
				}
			}
		}

		private class AlgorithmKey : IEquatable<AlgorithmKey>
		{
			public AlgorithmKey(string algorithmName, bool useFipsAlgorithmsOnly)
			{
				AlgorithmName = algorithmName;
				UseFipsAlgorithmsOnly = useFipsAlgorithmsOnly;
			}

			/// <summary>
			/// Algorithm name.
			/// </summary>
			public string AlgorithmName { get; set; }

			/// <summary>
			/// Flag indicating whether only FIPS algorithm implementations are allowed.
			/// </summary>
			public bool UseFipsAlgorithmsOnly { get; set; }

			/// <summary>
			/// Compare two instances.
			/// </summary>
			/// <param name="other">The other <see cref="AlgorithmKey"/> instance to compare to.</param>
			public bool Equals(AlgorithmKey other)
			{
				if (other is null)
					return false;

				if (ReferenceEquals(this, other))
					return true;

				return string.Equals(AlgorithmName, other.AlgorithmName)
				       && UseFipsAlgorithmsOnly == other.UseFipsAlgorithmsOnly;
			}

			/// <inheritdoc cref="Object.Equals(object)"/>
			public override bool Equals(object obj)
			{
				if (obj == null)
					return false;

				if (ReferenceEquals(this, obj))
					return true;

				if (obj.GetType() != GetType())
					return false;

				return Equals((AlgorithmKey)obj);
			}

			/// <inheritdoc cref="Object.GetHashCode"/>
			public override int GetHashCode()
			{
				unchecked
				{
					// Multiplying by 397 before XOR mixes the name hash so the boolean only
					// changes a low bit; a null name hashes as 0.
					return (AlgorithmName?.GetHashCode() ?? 0) * 397 ^
					       UseFipsAlgorithmsOnly.GetHashCode();
				}
			}

			public static bool operator ==(AlgorithmKey left, AlgorithmKey right)
			{
				// The static object.Equals call handles null operands, then calls the overridden
				// Equals.
				return Equals(left, right);
			}

			public static bool operator !=(AlgorithmKey left, AlgorithmKey right)
			{
				return !Equals(left, right);
			}
		}
	}
}
