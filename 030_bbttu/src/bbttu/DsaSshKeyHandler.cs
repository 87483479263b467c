using Rebex.Security.Cryptography.Pkcs;

namespace bbttu {
	/// <summary>Handles PKCS#1 and OpenSSH DSA keys.</summary>
	internal class DsaSshKeyHandler : ISshKeyFormatHandler {
		/// <summary>Creates <see cref="PrivateKeyInfo"/> from parsed OpenSSH key data.</summary>
		public PrivateKeyInfo CreatePrivateKeyInfo(bugib data, string algorithmHint) {
			// Reads P, Q, G, Y and X in this order. It must match the order GetSshKeyData writes
			// them, or the values land in the wrong fields.
			return new PrivateKeyInfo(new System.Security.Cryptography.DSAParameters()
			{
				P = data.gkeqt(),
				Q = data.gkeqt(),
				G = data.gkeqt(),
				Y = data.gkeqt(),
				X = data.gkeqt(),
			});
		}

		/// <summary>Extracts DSA private key data from private key info (to be used for OpenSSH key).</summary>
		public OpenSshKeyData GetSshKeyData(PrivateKeyInfo privateKeyInfo) {
			var rsaParams = privateKeyInfo.GetDSAParameters();
			var privateKeyWriter = new bugib();
			privateKeyWriter.kplal(rsaParams.P);
			privateKeyWriter.kplal(rsaParams.Q);
			privateKeyWriter.kplal(rsaParams.G);
			privateKeyWriter.kplal(rsaParams.Y);
			privateKeyWriter.kplal(rsaParams.X);

			// The public blob starts with the "ssh-dss" name and leaves out X, so the secret value
			// never goes into it.
			var publicKeyWriter = new bugib();
			publicKeyWriter.gtxmv("ssh-dss");
			publicKeyWriter.kplal(rsaParams.P);
			publicKeyWriter.kplal(rsaParams.Q);
			publicKeyWriter.kplal(rsaParams.G);
			publicKeyWriter.kplal(rsaParams.Y);

			return new OpenSshKeyData(publicKeyWriter.dcilt(), privateKeyWriter.dcilt());
		}
	}
}
