/*
 * voebo builds an entry from a CNG algorithm name. It returns null when cpvbk.rpprd is set, when
 * rehyg.zpttf cannot parse the name, when the algorithm is neither ECDsa nor ECDH, or when the
 * curve is not one of three OIDs. An entry keeps the algorithm id, curve OID and byte key size.
 * The jfjxq members pass these values to the matching CngEcKey factory.
 */
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex;

namespace bbttu
{
	/// <summary>
	/// Describes one EC algorithm and curve pair and hands key creation and import to CngEcKey.
	/// </summary>
	internal class EcAlgorithmEntry : jfjxq
	{
		private EcAlgorithmEntry(AsymmetricKeyAlgorithmId algorithmId, string curve, int byteKeySize)
		{
			this.algorithmId = algorithmId;
			this.curve = curve;
			this.byteKeySize = byteKeySize;
		}

		public static jfjxq voebo(string algorithmName)
		{
			var flag = cpvbk.rpprd;
			if (flag)
			{
				return null;
			}
			AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId;
			string text;
			int num;
			int num2;
			flag = !EcAlgorithmEntry.ParseAlgorithm(algorithmName, out asymmetricKeyAlgorithmId, out text, out num, out num2);
			if (flag)
			{
				return null;
			}
			if (asymmetricKeyAlgorithmId != AsymmetricKeyAlgorithmId.ECDsa && asymmetricKeyAlgorithmId != AsymmetricKeyAlgorithmId.ECDH)
			{
				return null;
			}
			// Limited to the three curves CngEcKey.xwjcu can map, so ebkvx never returns null for a
			// factory built here.
			flag = (text != "1.2.840.10045.3.1.7" && text != "1.3.132.0.34" && text != "1.3.132.0.35");
			if (flag)
			{
				return null;
			}
			// The bit key size is dropped, and only the byte size is kept for public-key import.
			return new EcAlgorithmEntry(asymmetricKeyAlgorithmId, text, num2);
		}

		qwuda jfjxq.ebkvx()
		{
			return CngEcKey.xwjcu(this.algorithmId, this.curve);
		}

		qwuda jfjxq.scizm(PrivateKeyInfo privateKey)
		{
			return CngEcKey.hxlsb(this.algorithmId, privateKey);
		}

		qwuda jfjxq.spiid(PublicKeyInfo publicKey)
		{
			return CngEcKey.ilxlu(this.algorithmId, this.byteKeySize, publicKey);
		}

		private static bool ParseAlgorithm(string algorithmName, out AsymmetricKeyAlgorithmId algorithmId, out string curve, out int keySize, out int byteKeySize)
		{
			string text;
			int num;
			HashingAlgorithmId hashingAlgorithmId;
			// Forwards to the same parser that CngEcKey uses, so both classes accept the same
			// names and derive the same values.
			return rehyg.zpttf(algorithmName, out text, out algorithmId, out curve, out keySize, out byteKeySize, out num, out hashingAlgorithmId);
		}

		private readonly AsymmetricKeyAlgorithmId algorithmId;

		private readonly string curve;

		private readonly int byteKeySize;
	}
}
