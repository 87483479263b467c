using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu {
	/// <summary>Handles PKCS#8 and OpenSSH ECDSA keys.</summary>
	internal class EcdsaSshKeyHandler : ISshKeyFormatHandler {
		/// <summary>Creates <see cref="PrivateKeyInfo"/> from parsed OpenSSH key data.</summary>
		public PrivateKeyInfo CreatePrivateKeyInfo(bugib data, string algorithmHint) {
			string curveName = data.rvgwa();
			var q = data.gkeqt();
			var privateKey = data.gkeqt();
			// The curve identifier comes from algorithmHint, not from the data, so the hint must
			// be one rehyg.bbhhy maps to a curve.
			var curveOid = (ObjectIdentifier)rehyg.bbhhy(algorithmHint);
			return new PrivateKeyInfo(
				new dsdvh(privateKey, q, curveOid),
				AsymmetricKeyAlgorithmId.ECDsa
			);
		}

		/// <summary>Extracts ECDSA private key data from private key info (to be used for OpenSSH key).</summary>
		public OpenSshKeyData GetSshKeyData(PrivateKeyInfo privateKeyInfo) {
			byte[] q = privateKeyInfo.GetPublicKey().ToBytes();

			var privateKeyWriter = new bugib();
			var sshAlgorithmName = rehyg.vusjt(privateKeyInfo.KeyAlgorithm);

			// Private blob layout is a name, then q, then the private value, the same order
			// CreatePrivateKeyInfo reads back.
			privateKeyWriter.gtxmv(sshAlgorithmName);
			privateKeyWriter.vvbhl(q);

			var privateKeys = new dsdvh();
			DerDecoder.wwyqv(privateKeys, privateKeyInfo.zmgzl());
			privateKeyWriter.kplal(privateKeys.duggw.jzzcc);

			var publicKeyWriter = new bugib();
			// The public blob puts vncke ahead of the algorithm name and q.
			publicKeyWriter.gtxmv(privateKeyInfo.vncke);
			publicKeyWriter.gtxmv(sshAlgorithmName);
			publicKeyWriter.vvbhl(q);
			return new OpenSshKeyData(publicKeyWriter.dcilt(), privateKeyWriter.dcilt());
		}
	}
}
