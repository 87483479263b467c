namespace bbttu {
	internal class koarw : tmnfg, whmtk, oxewz {
		private readonly SecretAgreementAlgorithmInfo complexName;
		private readonly CngKeySize keySize;
		public koarw(SecretAgreementAlgorithmInfo complexName, CngKeySize keySize) {
			if (complexName == null) {
				throw new System.ArgumentNullException("complexName");
			}
			if (keySize == null) {
				throw new System.ArgumentNullException("keySize");
			}
			this.keySize = keySize;
			this.complexName = complexName;
		}
		/// <summary>
		/// Only ECDsa and ECDH algorithm info is accepted. For X25519 the blob is split into
		/// private and public parts. For other curves only the private data is kept, after
		/// dsdvh.yoktu reworks it against the curve info pldrm, and no public key goes into the
		/// result.
		/// </summary>
		public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo abxjl(byte[] keyBlob) {
			if (keyBlob == null) {
				throw new System.ArgumentNullException("keyBlob");
			}
			Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId algorithm = complexName.uikca;
			if ((algorithm != Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa) && (algorithm != Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDH)) {
				throw new System.Security.Cryptography.CryptographicException("Unexpected key type.");
			}
			Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier algorithmId = rehyg.uvcqn(complexName.pldrm);
			if (algorithmId.Oid.Value == "1.3.101.110") {
				byte[] privateKey;
				byte[] publicKey;
				jmwtb.wzbwy(keyBlob, out privateKey, out publicKey);
				return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(algorithmId, privateKey, publicKey, algorithm);
			}
			byte[] keyData = jmwtb.disfg(keyBlob);
			keyData = dsdvh.yoktu(keyData, complexName.pldrm);
			return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(algorithmId, keyData, null, algorithm);
		}
		public byte[] iuauk(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo) {
			if (privateKeyInfo == null) {
				throw new System.ArgumentNullException("privateKeyInfo");
			}
			byte[] privateKey = privateKeyInfo.zmgzl();
			pcwpp magic = jmwtb.uocti(complexName.fnjba);
			int size = keySize.mheqj;
			// The OID check uses the key info passed in, not the constructor's algorithm info, so
			// the blob shape follows the key itself.
			if (privateKeyInfo.KeyAlgorithm.Oid.Value == "1.3.101.110") {
				byte[] publicKey = privateKeyInfo.peith();
				return jmwtb.owsld(privateKey, publicKey, magic, size);
			}
			return jmwtb.cuody(privateKey, magic, size);
		}
		public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo wgyds(byte[] keyBlob) {
			if (keyBlob == null) {
				throw new System.ArgumentNullException("keyBlob");
			}
			Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier algorithmId = rehyg.uvcqn(complexName.pldrm);
			bool isMontgomery = algorithmId.Oid.Value == "1.3.101.110";
			byte[] publicKey = jmwtb.rcbhb(keyBlob, isMontgomery);
			return new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(algorithmId, publicKey);
		}
		public byte[] ivobn(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo) {
			if (publicKeyInfo == null) {
				throw new System.ArgumentNullException("publicKeyInfo");
			}
			bool isMontgomery = publicKeyInfo.KeyAlgorithm.Oid.Value == "1.3.101.110";
			// Public blobs take their magic from htvrz and private ones from uocti, both chosen by
			// fnjba.
			pcwpp magic = jmwtb.htvrz(complexName.fnjba);
			return jmwtb.zentm(publicKeyInfo.ToBytes(), magic, keySize.mheqj, isMontgomery);
		}
	}
}
