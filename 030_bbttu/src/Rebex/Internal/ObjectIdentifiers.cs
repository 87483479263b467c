/*
 * Collects ASN.1 object identifiers in dotted-decimal string form. They cover ciphers, hashes,
 * HMACs, RSA, DSA, ECDSA and EdDSA algorithms, named elliptic curves, RSA padding parameters and
 * password-based encryption schemes. The values are compile-time string constants, so matching an
 * identifier means comparing strings, and some of the names share a single value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Rebex.Internal {
	/// <summary>
	/// Each field is a const, so its value is compiled into every use, and identifiers must be
	/// compared as exact whole strings.
	/// </summary>
	internal static class ObjectIdentifiers
	{
		// symmetric encryption algorithms

		public const string TripleDesCbc = "1.2.840.113549.3.7"; // des-ede3-cbc
		public const string DesCbc = "1.3.14.3.2.7"; // desCBC
		public const string Rc2Cbc = "1.2.840.113549.3.2"; // rc2-cbc
		public const string Rc4 = "1.2.840.113549.3.4"; // rc4

		// asymmetric encryption algorithms

		public const string Dsa = "1.2.840.10040.4.1"; // DSA
		/// <summary>
		/// Dsa names the key algorithm and DsaWithSha1 names the signature algorithm; they differ
		/// only in the last arc (1 versus 3).
		/// </summary>
		public const string DsaWithSha1 = "1.2.840.10040.4.3"; // DSA-SHA1
		// hash algorithms

		public const string Md4 = "1.2.840.113549.2.4"; // MD4
		public const string Md5 = "1.2.840.113549.2.5"; // MD5

		public const string Sha1 = "1.3.14.3.2.26"; // SHA1

		// HMAC algorithms
		public const string HmacSha1 = "1.2.840.113549.2.7"; // hmacWithSHA1
		/// <summary>
		/// The HMAC identifiers are consecutive under 1.2.840.113549.2, running from .7 for SHA-1
		/// to .11 for SHA-512.
		/// </summary>
		public const string HmacSha224 = "1.2.840.113549.2.8"; // hmacWithSHA224
		public const string HmacSha256 = "1.2.840.113549.2.9"; // hmacWithSHA256
		public const string HmacSha384 = "1.2.840.113549.2.10"; // hmacWithSHA384

		public const string HmacSha512 = "1.2.840.113549.2.11"; // hmacWithSHA512
		public const string Sha224 = "2.16.840.1.101.3.4.2.4"; // SHA224
		/// <summary>
		/// Under 2.16.840.1.101.3.4.2 the last arc is not in digest-size order: SHA-256 is .1,
		/// SHA-384 is .2, SHA-512 is .3 and SHA-224 is .4, so one cannot be derived from another.
		/// </summary>
		public const string Sha256 = "2.16.840.1.101.3.4.2.1"; // SHA256
		public const string Sha384 = "2.16.840.1.101.3.4.2.2"; // SHA384

		public const string Sha512 = "2.16.840.1.101.3.4.2.3"; // SHA512

		/// <summary>
		/// Sits under the 1.3.6.1.4.1 private-enterprise arc rather than a standard hash arc.
		/// </summary>
		public const string PrivateHash = "1.3.6.1.4.1.51682.42.1";

		// RSA Algorithms

		// rsaEncryption
		public const string RsaEncryption = "1.2.840.113549.1.1.1";

		// md2WithRSAEncryption
		public const string Md2WithRsa = "1.2.840.113549.1.1.2";

		// md4WithRSAEncryption
		public const string Md4WithRsa = "1.2.840.113549.1.1.3";

		// md5WithRSAEncryption
		public const string Md5WithRsa = "1.2.840.113549.1.1.4";

		// sha1WithRSAEncryption
		public const string Sha1WithRsa = "1.2.840.113549.1.1.5";

		// RSASSA-PSS
		public const string RsaPss = "1.2.840.113549.1.1.10";

		// RSAES-OAEP
		public const string RsaOaep = "1.2.840.113549.1.1.7";

		// sha256WithRSAEncryption
		public const string Sha256WithRsa = "1.2.840.113549.1.1.11";

		// sha384WithRSAEncryption
		public const string Sha384WithRsa = "1.2.840.113549.1.1.12";

		// sha512WithRSAEncryption
		public const string Sha512WithRsa = "1.2.840.113549.1.1.13";

		// sha224WithRSAEncryption
		public const string Sha224WithRsa = "1.2.840.113549.1.1.14";

		/// <summary>
		/// Ed25519 has two identifiers: this one under the OpenPGP arc and Ed25519 under 1.3.101. A
		/// lookup by identifier sees them as distinct strings.
		/// </summary>
		public const string Ed25519Legacy = "1.3.6.1.4.1.11591.15.1"; // Ed25519 (OpenPGP)

		/// <summary>
		/// X25519 (.110) is the key-agreement curve and Ed25519 (.112) is the signature scheme;
		/// both sit on the 1.3.101 arc.
		/// </summary>
		public const string X25519 = "1.3.101.110"; // X25519
		public const string Ed25519 = "1.3.101.112"; // ED25519

		// ECDSA

		public const string EcdsaWithSha1 = "1.2.840.10045.4.1"; // ecdsaWithSha1
		/// <summary>
		/// SHA-1 ECDSA sits at 1.2.840.10045.4.1, while the SHA-2 variants share the deeper 4.3
		/// branch with last arcs 1 to 4.
		/// </summary>
		public const string EcdsaWithSha224 = "1.2.840.10045.4.3.1"; // ecdsaWithSha224
		public const string EcdsaWithSha256 = "1.2.840.10045.4.3.2"; // ecdsaWithSha256
		public const string EcdsaWithSha384 = "1.2.840.10045.4.3.3"; // ecdsaWithSha384
		public const string EcdsaWithSha512 = "1.2.840.10045.4.3.4"; // ecdsaWithSha512

		/// <summary>
		/// Names only the elliptic-curve key type; the curve is identified separately by one of the
		/// curve constants.
		/// </summary>
		public const string EcPublicKey = "1.2.840.10045.2.1"; // id-ecPublicKey 

		/// <summary>
		/// Each AES key length has its own CBC identifier (last arc 2, 22 or 42), so the identifier
		/// fixes the key size.
		/// </summary>
		public const string Aes128Cbc = "2.16.840.1.101.3.4.1.2"; // aes128-cbc, blockSize=16
		public const string Aes192Cbc = "2.16.840.1.101.3.4.1.22"; // aes192-cbc, blockSize=16
		public const string Aes256Cbc = "2.16.840.1.101.3.4.1.42"; // aes256-cbc, blockSize=16

		public const string TwofishCbc = "1.3.6.1.4.1.25258.3.3"; // Twofish/CBC
		public const string TwofishOcb = "1.3.6.1.4.1.25258.3.2.5"; // Twofish/OCB
		public const string TwofishGcm = "1.3.6.1.4.1.25258.3.102"; // Twofish/GCM

		public const string BlowfishEcb = "1.3.6.1.4.1.3029.1.1.1"; // Blowfish ECB
		public const string BlowfishCbc = "1.3.6.1.4.1.3029.1.1.2"; // Blowfish CBC
		public const string BlowfishCfb = "1.3.6.1.4.1.3029.1.1.3"; // Blowfish CFB
		public const string BlowfishOfb = "1.3.6.1.4.1.3029.1.1.4"; // Blowfish OFB

		/// <summary>
		/// NistP256, NistP384 and NistP521 hold the same strings as Secp256r1, Secp384r1 and
		/// Secp521r1, so a switch cannot use both names of a pair as case labels.
		/// </summary>
		public const string NistP256 = "1.2.840.10045.3.1.7";
		public const string NistP384 = "1.3.132.0.34";
		public const string NistP521 = "1.3.132.0.35";
		public const string BrainpoolP256r1 = "1.3.36.3.3.2.8.1.1.7"; //brainpoolP256r1
		public const string BrainpoolP384r1 = "1.3.36.3.3.2.8.1.1.11"; //brainpoolP384r1
		public const string BrainpoolP512r1 = "1.3.36.3.3.2.8.1.1.13"; // brainpoolP512r1
		public const string Secp256k1 = "1.3.132.0.10"; //secp256k1
		public const string Secp256r1 = "1.2.840.10045.3.1.7"; // secp256r1 / "NIST P-256"
		public const string Secp384r1 = "1.3.132.0.34"; // secp384r1 / "NIST P-384"
		public const string Secp521r1 = "1.3.132.0.35"; // secp521r1 / "NIST P-521"
		/// <summary>
		/// Mgf1 and PSpecified sit in the same PKCS #1 arc as RsaOaep (.7) and RsaPss (.10). They
		/// appear as parameters inside those algorithms' identifiers rather than as algorithms of
		/// their own.
		/// </summary>
		public const string Mgf1 = "1.2.840.113549.1.1.8"; // id-mgf1
		public const string PSpecified = "1.2.840.113549.1.1.9"; // pSpecified
		// pkcs-5 - http://tools.ietf.org/html/rfc2898#appendix-A3
		public const string PbeMd5Des = "1.2.840.113549.1.5.3";
		public const string PbeMd5Rc2 = "1.2.840.113549.1.5.6";
		public const string PbeSha1Des = "1.2.840.113549.1.5.10";
		public const string PbeSha1Rc2 = "1.2.840.113549.1.5.11";

		// PKCS12 password based encryption
		public const string PbeSha1Rc4128 = "1.2.840.113549.1.12.1.1";
		/// <summary>
		/// The PKCS #12 schemes are numbered .1 to .6 under 1.2.840.113549.1.12.1, but they are
		/// listed here out of numeric order, with the Triple DES entries (.3 and .4) last.
		/// </summary>
		public const string PbeSha1Rc440 = "1.2.840.113549.1.12.1.2";
		public const string PbeSha1Rc2128 = "1.2.840.113549.1.12.1.5";
		public const string PbeSha1Rc240 = "1.2.840.113549.1.12.1.6";
		public const string PbeSha1TripleDes3Key = "1.2.840.113549.1.12.1.3";
		public const string PbeSha1TripleDes2Key = "1.2.840.113549.1.12.1.4";
	}
}
