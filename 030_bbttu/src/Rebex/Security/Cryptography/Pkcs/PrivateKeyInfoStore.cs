using System;
using System.IO;
using System.Security.Cryptography;
using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	public partial class PrivateKeyInfo
	{
		private AsymmetricKeyAlgorithmId? algorithmId;

		/// <summary>
		/// The algorithm the key was stamped with (ECDSA or ECDH for an elliptic-curve key), or null.
		/// </summary>
		internal AsymmetricKeyAlgorithmId? KeyAlgorithmId
		{
			get { return this.algorithmId; }
		}

		/// <summary>
		/// Loads the key from its DER-encoded PKCS #8 PrivateKeyInfo; encrypted keys are not taken.
		/// </summary>
		internal void lmmxf(byte[] data, string password)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (password != null)
				throw new CryptographicException("Encrypted private keys are not supported.");
			DerDecoder.wwyqv(this, data);
		}

		/// <summary>
		/// Stamps the key with the algorithm it serves (ECDSA or ECDH share the key form).
		/// </summary>
		internal void ocjcd(AsymmetricKeyAlgorithmId? algorithmId)
		{
			this.algorithmId = algorithmId;
		}

		/// <summary>
		/// Saves the key in the given format: raw PKCS #8 (DER) without a password.
		/// </summary>
		public void Save(Stream output, string password, PrivateKeyFormat format)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			if (format != PrivateKeyFormat.RawPkcs8 || password != null)
				throw new CryptographicException("Unsupported private key format.");
			byte[] data = this.Encode();
			output.Write(data, 0, data.Length);
		}
	}
}
