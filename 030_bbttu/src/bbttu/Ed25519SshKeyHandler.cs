using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu {
	/// <summary>Handles PKCS#8 and OpenSSH Ed25519 keys.</summary>
	internal class Ed25519SshKeyHandler : ISshKeyFormatHandler {
		public const int PublicKeyLength = 32;
		public const int PrivateKeyLength = 64;

		/// <summary>Creates <see cref="PrivateKeyInfo"/> from parsed OpenSSH key data.</summary>
		public PrivateKeyInfo CreatePrivateKeyInfo(bugib data, string algorithmHint) {
			var d = data.gkeqt();
			// The first field must be exactly 32 bytes and the second exactly 64. Any other length
			// throws ArgumentException before a key is built.
			if (d.Length != PublicKeyLength) throw new System.ArgumentException();
			var q = data.gkeqt();
			if (q.Length != PrivateKeyLength) throw new System.ArgumentException();
			return new PrivateKeyInfo(
				new AlgorithmIdentifier((ObjectIdentifier)"1.3.101.112"),
				q,
				null,
				AsymmetricKeyAlgorithmId.EdDsa
			);
		}

		/// <summary>Extracts Ed25519 private key data from private key info (to be used for OpenSSH key).</summary>
		public OpenSshKeyData GetSshKeyData(PrivateKeyInfo privateKeyInfo) {
			byte[] q = privateKeyInfo.GetPublicKey().ToBytes();

			var privateKeyWriter = new bugib();
			privateKeyWriter.vvbhl(q);
			privateKeyWriter.vvbhl(privateKeyInfo.zmgzl());

			var publicKeyWriter = new bugib();
			publicKeyWriter.gtxmv("ssh-ed25519");
			publicKeyWriter.vvbhl(q);
			return new OpenSshKeyData(publicKeyWriter.dcilt(), privateKeyWriter.dcilt());
		}
	}
}
