using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Net
{
	/// <summary>
	/// Cryptographic Service Provider (CSP) that uses CNG provider.
	/// </summary>
	[TechnologyDependent("windows")]
	internal class CngCsp : Csp
	{
		/// <summary>
		/// Constructor is private; instances are obtained through <see cref="Create"/>.
		/// </summary>
		private CngCsp()
		{ }

		/// <summary>
		/// Creates a new instance for the specified CSP if it describes a supported RSA key.
		/// </summary>
		/// <param name="cspName">CSP name.</param>
		/// <returns>CngCsp instance, or null if the CSP is not supported.</returns>
		public static Csp Create(string cspName)
		{
			AsymmetricKeyAlgorithmId algorithmId;
			int keySize;

			if (InternalCsp.GetCngCspParameters(cspName, out algorithmId, out keySize))
			{
				// only RSA keys are supported
				if (algorithmId != AsymmetricKeyAlgorithmId.RSA)
				{
					return null;
				}

				// check key size
				if ((keySize & 0x3f) != 0 || keySize < 512 || keySize > 4096)
				{
					// Reached when the size has any of its low six bits set, so it is not a
					// multiple of 64, or lies outside 512 to 4096; e.g. 1000 & 63 = 40 is
					// rejected, 1024 & 63 = 0 passes.
					return null;
				}

				return new CngCsp();
			}

			// Unknown CSP names also yield null, so callers see null for every unsupported case.
			return null;
		}

		/// <summary>
		/// Deserializes RSA CSP from the ASN.1 encoded public key.
		/// </summary>
		/// <param name="publicKey">ASN.1 encoded public key info.</param>
		/// <returns>RSA CSP.</returns>
		public override QRsa ImportRsaPublicKey(PublicKeyInfo publicKey)
		{
			if (publicKey == null)
			{
				throw new ArgumentNullException("publicKey");
			}
			// A non-RSA key fails here and never reaches the RSA importer.
			if (publicKey.KeyAlgorithm.GetAlgorithmId() != AsymmetricKeyAlgorithmId.RSA)
			{
				throw new System.Security.Cryptography.CryptographicException("Unsupported key algorithm.");
			}

			return CngQRsa.ImportPublicKey(publicKey);
		}
	}
}
