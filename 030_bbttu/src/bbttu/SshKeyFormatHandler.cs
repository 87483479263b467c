using Rebex.Security.Cryptography.Pkcs;

namespace bbttu {
	/// <summary>Handles OpenSSH key formats for an algorithm.</summary>
	internal interface ISshKeyFormatHandler	{
		/// <summary>Creates <see cref="PrivateKeyInfo"/> from parsed OpenSSH key data.</summary>
		PrivateKeyInfo CreatePrivateKeyInfo(bugib data, string algorithmHint);

		/// <summary>Extracts private key data from private key info (to be used for OpenSSH key).</summary>
		OpenSshKeyData GetSshKeyData(PrivateKeyInfo privateKeyInfo);
	}

	/// <summary>Storage for public/private key data of OpenSSH key.</summary>
	internal struct OpenSshKeyData {

		/// <summary>Gets public key data of the key.</summary>
		public byte[] PublicKey;

		/// <summary>Gets private key data of the key.</summary>
		public byte[] PrivateKey;

		/// <summary>Initializes a new instance of the <see cref="OpenSshKeyData"/> struct.</summary>
		public OpenSshKeyData(byte[] publicKey, byte[] privateKey) {
			// The arrays are kept by reference, so later changes the caller makes to them show up
			// here. A default instance has both fields null.
			this.PublicKey = publicKey;
			this.PrivateKey = privateKey;
		}
	}
}
