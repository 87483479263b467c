using System.Security.Cryptography;
using bbttu;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Parameters of a signature made or checked by <see cref="AsymmetricKeyAlgorithm"/>: the hash
	/// algorithm of the message and the form of the signature.
	/// </summary>
	public class SignatureParameters
	{
		/// <summary>
		/// Creates parameters with no hash algorithm and raw signatures.
		/// </summary>
		public SignatureParameters()
		{
			this.Format = SignatureFormat.Raw;
		}

		/// <summary>Gets or sets the hash algorithm of the message.</summary>
		public HashingAlgorithmId HashAlgorithm { get; set; }

		/// <summary>Gets or sets the form of the signature.</summary>
		public SignatureFormat Format { get; set; }

		/// <summary>
		/// The sign or verify parameters of a key of the given algorithm: PKCS#1 padding for RSA, none
		/// for the others.
		/// </summary>
		internal xvmkt ToKeyParameters(AsymmetricKeyAlgorithmId algorithm)
		{
			SignatureHashAlgorithm hash = ToSignatureHashAlgorithm(this.HashAlgorithm);
			xvmkt parameters = new xvmkt();
			parameters.eswht = algorithm == AsymmetricKeyAlgorithmId.RSA ? qmnhn.dlnts : qmnhn.ddagc;
			parameters.pxzts = hash;
			parameters.zqzhz = hash;
			return parameters;
		}

		/// <summary>
		/// The signature hash algorithm of a hashing algorithm id.
		/// </summary>
		internal static SignatureHashAlgorithm ToSignatureHashAlgorithm(HashingAlgorithmId hashAlgorithm)
		{
			switch (hashAlgorithm)
			{
				case HashingAlgorithmId.MD4: return SignatureHashAlgorithm.MD4;
				case HashingAlgorithmId.MD5: return SignatureHashAlgorithm.MD5;
				case HashingAlgorithmId.SHA1: return SignatureHashAlgorithm.SHA1;
				case HashingAlgorithmId.SHA224: return SignatureHashAlgorithm.SHA224;
				case HashingAlgorithmId.SHA256: return SignatureHashAlgorithm.SHA256;
				case HashingAlgorithmId.SHA384: return SignatureHashAlgorithm.SHA384;
				case HashingAlgorithmId.SHA512: return SignatureHashAlgorithm.SHA512;
				default: throw new CryptographicException("Unsupported hash algorithm.");
			}
		}
	}
}
