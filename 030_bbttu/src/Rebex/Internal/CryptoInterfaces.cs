/*
 * Declares internal contracts for the cryptographic building blocks: symmetric ciphers, public and
 * private key encoding, signing and asymmetric encryption checked against settings objects, key
 * derivation, raw block ciphers, key blob conversion and AEAD transforms, plus shared AEAD size
 * constants. Only the shapes are defined here. The signature and encryption contracts pair each
 * operation with an IsSupported check that takes the same settings type as the operation itself.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Internal {
	/// <summary>
	/// Mirrors the member set of .NET's SymmetricAlgorithm (Key, IV, KeySize, LegalKeySizes, Create
	/// methods), so an adapter over a framework cipher can satisfy it.
	/// </summary>
	internal interface ISymmetricAlgorithm {
		byte[] Key { get; set; }
		byte[] IV { get; set; }
		int KeySize { get; set; }
		System.Security.Cryptography.KeySizes[] LegalKeySizes { get; }
		System.Security.Cryptography.ICryptoTransform CreateEncryptor();
		System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv);
		System.Security.Cryptography.ICryptoTransform CreateDecryptor();
		System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv);
		void GenerateKey();
		void GenerateIV();
	}

	internal interface IPublicKeyFormatter {
		PublicKeyInfo DecodePublicKey(byte[] data);
		byte[] EncodePublicKey(PublicKeyInfo key);
	}

	internal interface IPrivateKeyFormatter {
		PrivateKeyInfo DecodePrivateKey(byte[] data);
		byte[] EncodePrivateKey(PrivateKeyInfo key);
	}

	internal interface ISignatureAlgorithm {
		bool IsSupported(SignatureSettings settings);
		byte[] Sign(byte[] data, SignatureSettings settings);
		bool Verify(byte[] data, byte[] signature, SignatureSettings settings);
	}

	internal interface IEncryptionAlgorithm {
		bool IsSupported(EncryptionSettings settings);
		byte[] Encrypt(byte[] data, EncryptionSettings settings);
		byte[] Decrypt(byte[] data, EncryptionSettings settings);
	}

	internal interface IAsymmetricKeyInfo {
		string AlgorithmName { get; }
		AsymmetricKeyAlgorithmId Algorithm { get; }
		int KeySize { get; }
	}

	internal interface IKeyDeriverFactory {
		KeyMaterialDeriver CreateDeriver(byte[] secret);
	}

	internal interface IAlgorithmTransform {
		AlgorithmIdentifier Algorithm { get; }
		byte[] Transform(byte[] data);
	}

	/// <summary>
	/// Works on exactly one block of BlockSize bytes per call, reading from input at inputOffset
	/// and writing to output at outputOffset. Any chaining or padding lies with the caller.
	/// </summary>
	internal interface IBlockCipher {
		int BlockSize { get; }
		void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
		void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
	}

	internal interface IKeyBlobConverter {
		PrivateKeyInfo GetPrivateKeyInfo(KeyBlob key, string password);
		KeyPairData GetKeyPair(PrivateKeyInfo info);
	}

	internal interface IKeyBlobImporter {
		void Import(KeyBlob key);
	}

	internal interface IAeadFactory {
		IAeadEncryptor CreateEncryptor(byte[] key, AeadSettings settings);
		IAeadDecryptor CreateDecryptor(byte[] key, AeadSettings settings);
	}

	internal interface IDataTransform {
		byte[] Transform(byte[] data);
	}

	internal interface ICspKeyProvider {
		System.Security.Cryptography.CspParameters GetCspParameters();
		PublicKeyInfo GetPublicKeyInfo();
		PrivateKeyInfo GetPrivateKeyInfo(bool export);
	}

	/// <summary>
	/// Sizes in bytes shared by AEAD code. The 12-byte nonce and 16-byte tag are the usual GCM
	/// lengths, ShortTagSize is half a full tag, and BlockSize equals TagSize at 16.
	/// </summary>
	internal static class AeadConstants {
		public const int ShortTagSize = 8;
		public const int NonceSize = 12;
		public const int TagSize = 16;
		public const int BlockSize = 16;
		public const string AuthenticationFailedMessage = "Authentication tag check failed.";
	}
}
