using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Derives key material from a secret agreed with a peer.
	/// </summary>
	internal abstract class KeyMaterialDeriver : IDisposable
	{
		/// <summary>Derives key material as the parameters say (function, hash, labels).</summary>
		public abstract byte[] DeriveKeyMaterial(KeyDerivationParameters parameters);

		/// <summary>Releases the keys the deriver holds.</summary>
		internal virtual void wegey(bool disposing)
		{
		}

		public void Dispose()
		{
			wegey(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// How key material is derived: the CNG function name ("HASH", "HMAC", "TLS_PRF",
	/// "TRUNCATE") and its inputs.
	/// </summary>
	internal class KeyDerivationParameters
	{
		public string KeyDerivationFunction { get; set; }

		/// <summary>Hash algorithm; the default value leaves the function's default.</summary>
		public HashingAlgorithmId HashAlgorithm { get; set; }

		public byte[] HmacKey { get; set; }

		public byte[] SecretPrepend { get; set; }

		public byte[] SecretAppend { get; set; }

		/// <summary>TLS PRF label.</summary>
		public byte[] itzjn { get; set; }

		/// <summary>TLS PRF seed (64 bytes).</summary>
		public byte[] lxnqj { get; set; }

		/// <summary>TLS protocol version for the PRF; 0 leaves the default.</summary>
		public int qfuvp { get; set; }
	}
}

namespace Rebex.Internal
{
	/// <summary>Settings of an authenticated encryption.</summary>
	internal sealed class AeadSettings
	{
	}

	/// <summary>Settings of an asymmetric encryption.</summary>
	internal sealed class EncryptionSettings
	{
	}

	/// <summary>Settings of a signature.</summary>
	internal sealed class SignatureSettings
	{
	}

	/// <summary>A stored key.</summary>
	internal sealed class KeyBlob
	{
	}

	/// <summary>A key pair.</summary>
	internal sealed class KeyPairData
	{
	}
}
