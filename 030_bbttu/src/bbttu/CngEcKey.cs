/*
 * Wraps a CNG elliptic-curve key (ECDsaCng or ECDiffieHellmanCng) behind the uzsps base class and
 * the rwxji interface. Instances come from static factories that either wrap an existing algorithm
 * object, create a new key on one of three curves, or import PKCS#8 private-key or public-key
 * info. Each constructor reads the CngKey and parses its CNG algorithm name with rehyg.zpttf to
 * fill the key algorithm, curve OID and byte key size, which export and import later rely on.
 * ECDSA keys sign and verify hashes directly, and ECDH keys yield a CngKeyMaterialDeriver. Other
 * cases fall back to the base class.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	internal class CngEcKey : uzsps, rwxji
	{
		/// <summary>
		/// Returns null for any object other than ECDsaCng or ECDiffieHellmanCng, so a caller can
		/// try a different wrapper. ownsAlgorithm is passed on to the base unchanged.
		/// </summary>
		public static CngEcKey ezvno(AsymmetricAlgorithm crypto, bool ownsAlgorithm)
		{
			// Handle regular ECDSA and ECDH
			var ecdsa = crypto as ECDsaCng;
			if (ecdsa != null)
			{
				return new CngEcKey(ecdsa, ownsAlgorithm);
			}
			if (crypto is ECDiffieHellmanCng)
			{
				return new CngEcKey((ECDiffieHellmanCng)crypto, ownsAlgorithm);
			}

			return null;
		}

		private CngEcKey(ECDsaCng ecdsa, bool ownsAlgorithm)
			: base(ecdsa, ownsAlgorithm)
		{
			this.algorithmId = AsymmetricKeyAlgorithmId.ECDsa;
			key = ecdsa.Key;
			algorithm = key.Algorithm;
			// ParseAlgorithm throws on an unrecognized CNG algorithm name, so construction fails
			// instead of leaving curveOid or byteKeySize unset.
			ParseAlgorithm(algorithm.Algorithm, out this.keyAlgorithm, out this.curveOid, out this.byteKeySize);
		}

		private CngEcKey(ECDiffieHellmanCng ecdh, bool ownsAlgorithm)
			: base(ecdh, ownsAlgorithm)
		{
			this.algorithmId = AsymmetricKeyAlgorithmId.ECDH;
			key = ecdh.Key;
			algorithm = key.Algorithm;
			ParseAlgorithm(algorithm.Algorithm, out this.keyAlgorithm, out this.curveOid, out this.byteKeySize);
		}

		private static void ParseAlgorithm(string algorithmName, out string keyAlgorithm, out string curveOid, out int byteKeySize)
		{
			AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId;
			int num;
			int num2;
			HashingAlgorithmId hashingAlgorithmId;
			// Only the key algorithm, curve OID and byte key size are kept. The other zpttf
			// outputs are discarded.
			if (!rehyg.zpttf(algorithmName, out keyAlgorithm, out asymmetricKeyAlgorithmId, out curveOid, out num, out byteKeySize, out num2, out hashingAlgorithmId))
			{
				throw new CryptographicException("Unsupported CNG key algorithm: '" + algorithmName + "'.");
			}
		}

		public override AsymmetricKeyAlgorithmId srwya
		{
			get
			{
				return this.algorithmId;
			}
		}

		public override string khhzs
		{
			get
			{
				return this.keyAlgorithm;
			}
		}

		public override bool phczx(xvmkt parameters)
		{
			var flag = xwynf is ECDsa;
			if (flag)
			{
				// When xwynf is an ECDsa, only the qmnhn.ddagc padding value is accepted. jphwn
				// and nffjt apply the same test and throw on any other value.
				return parameters.eswht == qmnhn.ddagc;
			}
			return base.phczx(parameters);
		}

		public override byte[] jphwn(byte[] hash, xvmkt parameters)
		{
			ECDsa ecdsa = xwynf as ECDsa;
			if (ecdsa == null)
			{
				return base.jphwn(hash, parameters);
			}
			bool flag = parameters.eswht != qmnhn.ddagc;
			if (!flag)
			{
				// SignHash signs the bytes it is given as they are, so the caller must pass an
				// already computed hash.
				return ecdsa.SignHash(hash);
			}
			throw new CryptographicException("Padding scheme is not supported for this algorithm.");
		}

		public override bool nffjt(byte[] hash, byte[] signature, xvmkt parameters)
		{
			ECDsa ecdsa = xwynf as ECDsa;
			if (ecdsa == null)
			{
				return base.nffjt(hash, signature, parameters);
			}
			bool flag = parameters.eswht != qmnhn.ddagc;
			if (!flag)
			{
				return ecdsa.VerifyHash(hash, signature);
			}
			throw new CryptographicException("Padding scheme is not supported for this algorithm.");
		}

		public virtual KeyMaterialDeriver estfl(byte[] otherPublicKey)
		{
			ECDiffieHellmanCng ecdiffieHellmanCng = xwynf as ECDiffieHellmanCng;
			if (ecdiffieHellmanCng != null)
			{
				// The peer's encoded public key is converted by jmwtb.zentm into an ECC public
				// blob sized by byteKeySize. It is imported into the same provider that holds this
				// key.
				var cngKey = CngKey.Import(jmwtb.zentm(otherPublicKey, pcwpp.hqccf, this.byteKeySize, false), CngKeyBlobFormat.EccPublicBlob, this.key.Provider);
				// The deriver holds its own ECDH object over this key and the imported peer key,
				// and disposes both when it is disposed.
				return new CngKeyMaterialDeriver(new ECDiffieHellmanCng(this.key), cngKey);
			}
			throw new CryptographicException("Not supported for this key algorithm.");
		}

		public override PublicKeyInfo eiasw()
		{
			CngKey cngKey = null;
			var ecdsaCng = xwynf as ECDsaCng;
			if (ecdsaCng != null)
			{
				cngKey = ecdsaCng.Key;
			}
			var ecdiffieHellmanCng = xwynf as ECDiffieHellmanCng;
			if (ecdiffieHellmanCng != null)
			{
				cngKey = ecdiffieHellmanCng.Key;
			}
			var flag = cngKey == null;
			if (flag)
			{
				return base.eiasw();
			}
			// The CNG public blob is turned back into key bytes by jmwtb.rcbhb. The identifier
			// pairs the id-ecPublicKey OID with this key's curve OID.
			var keyBytes = jmwtb.rcbhb(cngKey.Export(CngKeyBlobFormat.EccPublicBlob), false);
			return new PublicKeyInfo(AlgorithmIdentifier.sxxjd((ObjectIdentifier)"1.2.840.10045.2.1", (ObjectIdentifier)this.curveOid), keyBytes);
		}

		public override PrivateKeyInfo backv(bool option)
		{
			var cngKey = key;
			if (cngKey != null)
			{
				// Checks the export policy first, so a non-exportable key fails with a clear
				// message before Export is called.
				var flag = (cngKey.ExportPolicy & CngExportPolicies.AllowPlaintextExport) == 0;
				if (flag)
				{
					throw new CryptographicException("Private key is not exportable.");
				}
				var array = cngKey.Export(CngKeyBlobFormat.Pkcs8PrivateBlob);
				var privateKeyInfo = new PrivateKeyInfo();
				privateKeyInfo.lmmxf(array, null);
				// Tags the parsed PKCS#8 data with ECDsa or ECDH, matching how this key was
				// constructed.
				privateKeyInfo.ocjcd(new AsymmetricKeyAlgorithmId?(this.algorithmId));
				return privateKeyInfo;
			}
			return base.backv(option);
		}

		public override CspParameters kfbim()
		{
			CngKey cngKey = key;
			if (cngKey != null)
			{
				// A key without a name (an ephemeral key) has no container to describe, so null is
				// returned.
				var flag = cngKey.KeyName == null;
				if (flag)
				{
					return null;
				}
				var cspParameters = new CspParameters
				{
					KeyContainerName = cngKey.KeyName,
					ProviderName = cngKey.Provider.Provider,
					ProviderType = 0,
					KeyNumber = -1
				};
				CspParameters cspParameters2 = cspParameters;
				// Machine-level keys are flagged for the machine key store, so the container name
				// resolves where the key lives.
				cspParameters2.Flags = (cngKey.IsMachineKey ? CspProviderFlags.UseMachineKeyStore : CspProviderFlags.NoFlags);
				return cspParameters;
			}

			return base.kfbim();
		}

		/// <summary>
		/// Only the OIDs for P-256, P-384 and P-521 are mapped, and any other curve returns null.
		/// For example, ECDH with 1.3.132.0.34 builds the CNG name "ECDH_P384". An algorithm other
		/// than ECDsa or ECDH throws.
		/// </summary>
		public static CngEcKey xwjcu(AsymmetricKeyAlgorithmId algorithmId, string curveOid)
		{
			string curveName;
			if (curveOid == "1.2.840.10045.3.1.7")
			{
				curveName = "P256";
			}
			else if (curveOid == "1.3.132.0.34")
			{
				curveName = "P384";
			}
			else if (curveOid == "1.3.132.0.35")
			{
				curveName = "P521";
			}
			else
			{
				return null;
			}
			var flag = (algorithmId == AsymmetricKeyAlgorithmId.ECDsa);
			if (flag)
			{
				return new CngEcKey(new ECDsaCng(CngEcKey.CreateKey("ECDSA_" + curveName)), true);
			}
			flag = (algorithmId == AsymmetricKeyAlgorithmId.ECDH);
			if (flag)
			{
				return new CngEcKey(new ECDiffieHellmanCng(CngEcKey.CreateKey("ECDH_" + curveName)), true);
			}
			throw new CryptographicException("Unsupported key algorithm.");
		}

		private static CngKey CreateKey(string algorithmName)
		{
			var cngKeyCreationParameters = new CngKeyCreationParameters
			{
				ExportPolicy = new CngExportPolicies?(CngExportPolicies.AllowExport | CngExportPolicies.AllowPlaintextExport)
			};
			return CngKey.Create(new CngAlgorithm(algorithmName), null, cngKeyCreationParameters);
		}

		/// <summary>
		/// Both imported key kinds are owned by the new wrapper. An algorithm other than ECDsa or
		/// ECDH returns null.
		/// </summary>
		public static CngEcKey hxlsb(AsymmetricKeyAlgorithmId algorithmId, PrivateKeyInfo privateKey)
		{
			switch (algorithmId)
			{
			case AsymmetricKeyAlgorithmId.ECDsa:
			{
				var ecdsaCng = new ECDsaCng(CngEcKey.ImportPrivateKey(privateKey, pcwpp.sgwcn));
				return new CngEcKey(ecdsaCng, true);
			}
			case AsymmetricKeyAlgorithmId.ECDH:
			{
				var ecdiffieHellmanCng = new ECDiffieHellmanCng(CngEcKey.ImportPrivateKey(privateKey, pcwpp.hqccf));
				return new CngEcKey(ecdiffieHellmanCng, true);
			}
			default:
				return null;
			}
		}

		public static CngEcKey ilxlu(AsymmetricKeyAlgorithmId algorithmId, int byteKeySize, PublicKeyInfo publicKey)
		{
			switch (algorithmId)
			{
			case AsymmetricKeyAlgorithmId.ECDsa:
			{
				var ecdsaCng = new ECDsaCng(CngEcKey.ImportPublicKey(publicKey, pcwpp.sgwcn, byteKeySize));
				return new CngEcKey(ecdsaCng, true);
			}
			case AsymmetricKeyAlgorithmId.ECDH:
			{
				var ecdiffieHellmanCng = new ECDiffieHellmanCng(CngEcKey.ImportPublicKey(publicKey, pcwpp.hqccf, byteKeySize));
				return new CngEcKey(ecdiffieHellmanCng, true);
			}
			default:
				return null;
			}
		}

		private static CngKey ImportPrivateKey(PrivateKeyInfo privateKey, pcwpp blobType)
		{
			byte[] array;
			using (var memoryStream = new MemoryStream())
			{
				// The key is written as raw PKCS#8 because that is the layout
				// CngKeyBlobFormat.Pkcs8PrivateBlob reads.
				privateKey.Save(memoryStream, null, PrivateKeyFormat.RawPkcs8);
				array = memoryStream.ToArray();
			}
			byte[] data = array;
			return CngKey.Import(data, CngKeyBlobFormat.Pkcs8PrivateBlob);
		}

		private static CngKey ImportPublicKey(PublicKeyInfo publicKey, pcwpp blobType, int byteKeySize)
		{
			// byteKeySize sets the coordinate length of the ECC public blob built from the encoded
			// public key.
			var data = jmwtb.zentm(publicKey.ToBytes(), blobType, byteKeySize, false);
			return CngKey.Import(data, CngKeyBlobFormat.EccPublicBlob);
		}

		private readonly AsymmetricKeyAlgorithmId algorithmId;

		private readonly string keyAlgorithm;

		private readonly CngKey key;

		private readonly CngAlgorithm algorithm;

		private readonly string curveOid;

		private readonly int byteKeySize;

		/// <summary>
		/// Owns an ECDH object over the local key together with the imported peer public key, and
		/// runs one CNG derivation per call.
		/// </summary>
		private class CngKeyMaterialDeriver : KeyMaterialDeriver
		{
			public CngKeyMaterialDeriver(ECDiffieHellmanCng dh, CngKey otherPublicKey)
			{
				if (dh == null)
				{
					throw new ArgumentNullException("dh");
				}
				var flag = otherPublicKey == null;
				if (flag)
				{
					throw new ArgumentNullException("otherPublicKey");
				}
				this.dh = dh;
				this.otherPublicKey = otherPublicKey;
			}

			public override byte[] DeriveKeyMaterial(KeyDerivationParameters parameters)
			{
				if (parameters == null)
				{
					throw new ArgumentNullException("parameters");
				}
				var dh = (ECDiffieHellmanCng)this.dh;
				// The default HashingAlgorithmId means no hash algorithm is set. Otherwise the
				// enum name becomes the CNG algorithm name.
				dh.HashAlgorithm = ((parameters.HashAlgorithm == default(HashingAlgorithmId)) ? null : new CngAlgorithm(parameters.HashAlgorithm.ToString()));
				dh.HmacKey = parameters.HmacKey;
				var keyDerivationFunction = parameters.KeyDerivationFunction;
				// Only "HASH" and "HMAC" are accepted. Any other value throws after HashAlgorithm
				// and HmacKey have already been set on dh.
				var flag = !(keyDerivationFunction == "HASH");
				if (flag)
				{
					flag = !(keyDerivationFunction == "HMAC");
					if (flag)
					{
						throw new NotSupportedException("Key derivation function not supported.");
					}
					dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hmac;
				}
				else
				{
					dh.KeyDerivationFunction = ECDiffieHellmanKeyDerivationFunction.Hash;
				}
				dh.Label = parameters.itzjn;
				dh.SecretAppend = parameters.SecretAppend;
				dh.SecretPrepend = parameters.SecretPrepend;
				// Every setting is assigned on each call, so values left on dh by an earlier call
				// do not carry over.
				return dh.DeriveKeyMaterial(this.otherPublicKey);
			}

			internal override void wegey(bool disposing)
			{
				// Base disposal runs first, and the ECDH object and the peer key are disposed only
				// on explicit disposal.
				base.wegey(disposing);
				if (disposing)
				{
					this.dh.Dispose();
					this.otherPublicKey.Dispose();
				}
			}

			// Held under its base type: a runtime without ECDiffieHellmanCng (Mono) can still load
			// this class, for instance when a container scans every loaded type.
			private readonly ECDiffieHellman dh;

			private readonly CngKey otherPublicKey;
		}
	}
}
