using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Signature padding scheme of a sign or verify call.
	/// </summary>
	internal enum qmnhn
	{
		/// <summary>No padding: the hash is signed as given.</summary>
		rrswq,
		/// <summary>PKCS#1 v1.5.</summary>
		dlnts,
		/// <summary>PSS.</summary>
		alqvw,
		/// <summary>The scheme of DSA and ECDSA keys: no padding, as rrswq.</summary>
		ddagc = rrswq,
	}

	/// <summary>
	/// Encryption padding scheme of an encrypt or decrypt call.
	/// </summary>
	internal enum twgtl
	{
		/// <summary>PKCS#1 v1.5.</summary>
		tzqpb,
		/// <summary>OAEP.</summary>
		bfegd,
	}

	/// <summary>
	/// Parameters of a sign or verify call: padding scheme, hash, the MGF hash and salt length of PSS.
	/// </summary>
	public class xvmkt
	{
		internal qmnhn eswht;
		internal SignatureHashAlgorithm pxzts;
		internal SignatureHashAlgorithm zqzhz;
		internal int mcgjc;
	}

	/// <summary>
	/// Parameters of an encrypt or decrypt call: padding scheme, the OAEP hash, its MGF hash and label.
	/// </summary>
	public class ulokb
	{
		internal twgtl ptmhb;
		internal HashingAlgorithmId fsfnw;
		internal HashingAlgorithmId ghnai;
		internal byte[] rarzv;
	}
}
