using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu {
	/// <summary>Handles PKCS#1 and OpenSSH RSA keys.</summary>
	internal class RsaSshKeyHandler : ISshKeyFormatHandler {
		/// <summary>Creates <see cref="PrivateKeyInfo"/> from parsed OpenSSH key data.</summary>
		public PrivateKeyInfo CreatePrivateKeyInfo(bugib data, string algorithmHint) {
			// Reads six values in the same order GetSshKeyData writes them. DP and DQ are never
			// set, so they stay null in these parameters.
			return new PrivateKeyInfo(new RSAParameters()
			{
				Modulus = data.ozsiq(),
				Exponent = data.ozsiq(),
				D = data.ozsiq(),
				InverseQ = data.ozsiq(),
				P = data.ozsiq(),
				Q = data.ozsiq(),
			});
		}

		/// <summary>Extracts RSA private key data from private key info (to be used for OpenSSH key).</summary>
		public OpenSshKeyData GetSshKeyData(PrivateKeyInfo privateKeyInfo) {
			var rsaParams = privateKeyInfo.GetRSAParameters();
			var privateKeyWriter = new bugib();
			privateKeyWriter.kplal(rsaParams.Modulus);
			privateKeyWriter.kplal(rsaParams.Exponent);
			privateKeyWriter.kplal(rsaParams.D);
			privateKeyWriter.kplal(rsaParams.InverseQ);
			privateKeyWriter.kplal(rsaParams.P);
			privateKeyWriter.kplal(rsaParams.Q);
			// The public blob is taken from the key info itself rather than written here.
			return new OpenSshKeyData(privateKeyInfo.GetPublicKey().ToBytes(), privateKeyWriter.dcilt());
		}
	}
}
