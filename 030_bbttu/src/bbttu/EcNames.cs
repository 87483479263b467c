using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace bbttu
{
	internal static partial class rehyg
	{
		/// <summary>
		/// Parses an elliptic-curve algorithm name, given as SSH names it ("ecdsa-sha2-nistp256",
		/// "ecdh-sha2-nistp384") or as CNG names it ("ECDSA_P256", "ECDH_P521"): the SSH name, the
		/// algorithm, the curve's object identifier, the key size in bits and bytes, the size of a raw
		/// signature (r and s) in bytes and the curve's hash. False for another name or curve.
		/// </summary>
		public static bool zpttf(string name, out string keyAlgorithm, out AsymmetricKeyAlgorithmId algorithm, out string curveOid, out int keySize, out int byteKeySize, out int signatureSize, out HashingAlgorithmId hashAlgorithm)
		{
			keyAlgorithm = null;
			algorithm = default(AsymmetricKeyAlgorithmId);
			curveOid = null;
			keySize = 0;
			byteKeySize = 0;
			signatureSize = 0;
			hashAlgorithm = default(HashingAlgorithmId);
			if (name == null)
				return false;

			string curve;
			if (name.StartsWith("ECDSA_P", StringComparison.Ordinal) || name.StartsWith("ECDH_P", StringComparison.Ordinal))
			{
				// CNG names: the algorithm, "_P" and the key size.
				int separator = name.IndexOf('_');
				algorithm = name.Substring(0, separator) == "ECDSA" ? AsymmetricKeyAlgorithmId.ECDsa : AsymmetricKeyAlgorithmId.ECDH;
				curve = "nistp" + name.Substring(separator + 2);
			}
			else
			{
				AsymmetricKeyAlgorithmId kind;
				int size;
				if (!soptk(name, out kind, out size) || kind == AsymmetricKeyAlgorithmId.EdDsa)
					return false;
				algorithm = kind;
				curve = name.Substring(name.LastIndexOf('-') + 1);
			}

			for (int i = 0; i < curves.GetLength(0); i++)
			{
				if (curves[i, 0] != curve)
					continue;
				keyAlgorithm = (algorithm == AsymmetricKeyAlgorithmId.ECDsa ? KeyTypePrefix : "ecdh-sha2-") + curve;
				curveOid = curves[i, 1];
				keySize = int.Parse(curve.Substring("nistp".Length), System.Globalization.CultureInfo.InvariantCulture);
				byteKeySize = (keySize + 7) / 8;
				signatureSize = 2 * byteKeySize;
				hashAlgorithm = keySize <= 256 ? HashingAlgorithmId.SHA256 : keySize <= 384 ? HashingAlgorithmId.SHA384 : HashingAlgorithmId.SHA512;
				return true;
			}
			return false;
		}
	}

	internal static partial class cpvbk
	{
		/// <summary>
		/// Gets a value indicating whether .NET's CNG key classes (ECDsaCng, ECDiffieHellmanCng) are
		/// unavailable: on any system but Windows Vista and later.
		/// </summary>
		public static bool rpprd
		{
			get { return !CryptoHelper.cyefc; }
		}
	}
}
