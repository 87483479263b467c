using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// Writes a public key as a key blob.
	/// </summary>
	internal interface oxewz
	{
		byte[] ivobn(PublicKeyInfo publicKeyInfo);
	}

	/// <summary>
	/// Reads a public key from a key blob.
	/// </summary>
	internal interface whmtk
	{
		PublicKeyInfo wgyds(byte[] keyBlob);
	}

	/// <summary>
	/// Converts private and public keys to and from key blobs.
	/// </summary>
	internal interface tmnfg : whmtk, oxewz
	{
		PrivateKeyInfo abxjl(byte[] keyBlob);

		byte[] iuauk(PrivateKeyInfo privateKeyInfo);
	}
}
