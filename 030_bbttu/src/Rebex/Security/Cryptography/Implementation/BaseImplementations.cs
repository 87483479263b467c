/*
 * Provides asymmetric providers for finite-field and elliptic-curve Diffie-Hellman key exchange in
 * SSH, an RSA provider with restricted signature support, and a PKCS#1 RSA signer. Most of their
 * public methods check dispose status and then forward to inherited Internal or ComputeMask
 * members. Each class overrides CanCreate to state which signature parameters it accepts. The
 * key-exchange classes also override GetPeerPublicKeyBlob, which turns the peer's raw public value
 * into a blob the base class can import.
 */
#region Using directives

using System;
using System.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

#endregion

namespace Rebex.Security.Cryptography.Implementation
{
	#region SshKexDiffieHellman

	[SecuritySafeCritical]
	internal class SshKexDiffieHellman : AsymmetricAlgorithmProvider, IKeyExchange, ISshKeyExchange, IDiffieHellmanKeyExchange
	{
		#region Constructor

		public SshKexDiffieHellman(AlgorithmDescriptor algorithmDescriptor)
			: base(algorithmDescriptor)
		{
		}

		#endregion

		#region Implementation

		public override bool CanCreate(SignatureParameters parameters)
		{
			// Key exchange creates no signatures, so every set of signature parameters is refused.
			return false;
		}

		public byte[] GetPublicKey()
		{
			return DiffieHellmanKeyFormat.GetPublicKeyBytes(GetPublicKeyBlob());
		}

		public virtual KeyMaterialDeriver CreateKeyDeriver(byte[] peerPublicKey)
		{
			CheckDisposeStatus();

			return InternalCreateKeyDeriver(peerPublicKey);
		}

		public byte[] GetMask(byte[] peerPublicKey)
		{
			CheckDisposeStatus();

			// The computed shared value is re-encoded as an unsigned SSH mpint; the EC variant
			// below returns its value without this step.
			return ArrayConverter.ToUnsignedMpint(
				ComputeMask(peerPublicKey));
		}

		public void ImportPrivateKey(DiffieHellmanParameters dhParameters)
		{
			// A private value X is imported first when present. The public part is handled
			// separately, so a parameter set holding only Y imports just the public key.
			if ((dhParameters.X != null) && (dhParameters.X.Length != 0))
			{
				byte[] pubKey = DiffieHellmanKeyFormat.GetDataFormatBytes(dhParameters, true, true);
				ImportPrivateKey(pubKey);
			}
			//set PublicKey
			if ((dhParameters.Y != null) && (dhParameters.Y.Length != 0))
			{
				byte[] pubKey = DiffieHellmanKeyFormat.GetDataFormatBytes(dhParameters, false, true);
				ImportPublicKey(pubKey);
			}
			else
			{
				// This branch is reached whenever Y is missing or empty, even after X was imported
				// above.
				UnifiedError(dhParameters);
			}
		}

		public override void ImportPublicKey(PublicKeyInfo publicKeyInfo)
		{
			CheckDisposeStatus();

			// Public-key-info import is rejected outright for this provider.
			throw new NotSupportedException();
		}

		public DiffieHellmanParameters ExportDiffieHellmanParameters(Boolean includePrivateParameters)
		{
			CheckDisposeStatus();

			// Export is only meaningful once a key exists; without one, UnifiedError handles the
			// request.
			if(!IsKeyCreated())
				UnifiedError(null);

			//export of private part is allowed
			if (includePrivateParameters && HasPrivateKey)
				return DiffieHellmanKeyFormat.GetDataFormatParameters(GetPrivateKeyBlob());
			//export of private part is NOT allowed
			return DiffieHellmanKeyFormat.GetDataFormatPublicParameters(GetPublicKeyBlob());
		}

		protected override byte[] GetPeerPublicKeyBlob(byte[] peerPublicKey)
		{
			// Starts from this key's own public parameters and replaces only Y. The peer blob
			// therefore carries the other public fields of the local key.
			DiffieHellmanParameters peerParameters = DiffieHellmanKeyFormat.GetDataFormatPublicParameters(GetPublicKeyBlob());
			peerParameters.Y = peerPublicKey;

			return DiffieHellmanKeyFormat.GetDataFormatBytes(peerParameters, false, true);
		}
		#endregion
	}
	#endregion

	#region LegacyRsaProvider

	[SecuritySafeCritical]
	internal class LegacyRsaProvider : RsaProvider
	{
		#region Constructor

		public LegacyRsaProvider(AlgorithmDescriptor algorithmDescriptor)
			: base(algorithmDescriptor)
		{
		}

		#endregion

		#region Implementation

		public override bool CanCreate(SignatureParameters parameters)
		{
			// Only default padding is accepted; every other padding mode is refused before the
			// hash is checked.
			if (parameters.Padding != SignaturePadding.Default)
				return false;

			switch (parameters.HashAlgorithm)
			{
				case SignatureHashAlgorithm.MD5:
				case SignatureHashAlgorithm.SHA1:
				case SignatureHashAlgorithm.MD4:
					// MD5, SHA-1 and MD4 are limited by key size: a 2048-bit key returns true,
					// while a 3072-bit key returns false. The SHA-2 hashes below are accepted at
					// any size.
					return KeySize <= 2048;
				case SignatureHashAlgorithm.SHA256:
				case SignatureHashAlgorithm.SHA384:
				case SignatureHashAlgorithm.SHA512:
					return true;
				default:
					return false;
			}
		}

		#endregion
	}
	#endregion

	#region SshKexDiffieHellmanEC

	[SecuritySafeCritical]
	internal class SshKexDiffieHellmanEC : AsymmetricAlgorithmProvider, IKeyExchange, ISshKeyExchange, IBuiltInAlgorithm
	{
		#region Constructor
		public SshKexDiffieHellmanEC(AlgorithmDescriptor algorithmDescriptor)
			: base(algorithmDescriptor)
		{ }
		#endregion
		#region Implementation
		public override bool CanCreate(SignatureParameters parameters)
		{
			return false;
		}
		public virtual KeyMaterialDeriver CreateKeyDeriver(byte[] peerPublicKey)
		{
			CheckDisposeStatus();

			return InternalCreateKeyDeriver(peerPublicKey);
		}
		public byte[] GetMask(byte[] peerPublicKey)
		{
			CheckDisposeStatus();

			return ComputeMask(peerPublicKey);
		}
		protected override byte[] GetPeerPublicKeyBlob(byte[] peerPublicKey)
		{
			// The curve comes from the global KnownAlgorithms settings rather than from this
			// instance's descriptor.
			CurveDefinition curve = EcdhHelper.GetCurve(KnownAlgorithms.EcdhKeyExchange.CurveName);
			// The Curve25519 flag depends on an exact name match, and the key length comes from
			// the default curve info.
			bool isCurve25519 = KnownAlgorithms.EcdhKeyExchange.Name == "ecdh-sha2-curve25519";
			CurveInfo curveInfo = KnownAlgorithms.EcdhCurves.Default;
			return EcdhHelper.CreatePeerKeyBlob(peerPublicKey, curve, curveInfo.KeyLength, isCurve25519);
		}
		#endregion
	}
	#endregion

	#region RsaSigner

	[SecuritySafeCritical]
	internal class RsaSigner : AsymmetricAlgorithmProvider, ISignatureAlgorithm, IBuiltInAlgorithm
	{
		#region Constructor
		public RsaSigner(AlgorithmDescriptor algorithmDescriptor)
			: base(algorithmDescriptor)
		{ }
		#endregion
		#region Implementation

		public override bool CanCreate(SignatureParameters parameters)
		{
			CheckDisposeStatus();

			// Only PKCS#1 padding is supported, and with it every hash except the combined
			// MD5SHA1.
			if (parameters.Padding == SignaturePadding.Pkcs1)
				return parameters.HashAlgorithm != SignatureHashAlgorithm.MD5SHA1;
			return false;
		}

		public virtual byte[] SignHash(byte[] hash, SignatureParameters parameters)
		{
			CheckDisposeStatus();

			return InternalSignHash(hash, parameters);
		}

		public virtual bool VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			CheckDisposeStatus();

			return InternalVerifyHash(hash, signature, parameters);
		}
		#endregion
	}
	#endregion
}
