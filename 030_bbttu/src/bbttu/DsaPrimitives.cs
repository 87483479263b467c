using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Provides primitives for DSA signature algorithm.
	/// </summary>
	internal static class DsaPrimitives
	{
		public const byte utjei = 255;

		/// <summary>
		/// An error message: "Invalid dsa parameters."
		/// </summary>
		public const string xyuot = "Invalid dsa parameters.";

		public const int oxkaj = 20;

		/// <summary>
		/// Error message: Expected BCRYPT_DSAKEY_BLOB with private key.
		/// </summary>
		private const string PrivateKeyExpectedMessage = "Expected BCRYPT_DSAKEY_BLOB with private key.";

		/// <summary>
		/// Error message: Expected BCRYPT_DSAKEY_BLOB with public key.
		/// </summary>
		private const string PublicKeyExpectedMessage = "Expected BCRYPT_DSAKEY_BLOB with public key.";

		public static void uzkwl(bugib reader, bool privateKey)
		{
			// Each direction accepts either of two magic values; any other value throws.
			int num = reader.svehu();
			if (privateKey && num != 1448104772 && num != 844517444)
			{
				throw new CryptographicException("Expected BCRYPT_DSAKEY_BLOB with private key.");
			}
			if (!privateKey && num != 1112560452 && num != 843206724)
			{
				throw new CryptographicException("Expected BCRYPT_DSAKEY_BLOB with public key.");
			}
		}
		
		public static void wtsih(ref DSAParameters parameters)
		{
			if (parameters.X == null)
			{
				throw new CryptographicException("Invalid dsa parameters.");
			}
		}

		public static void zfbkj(ref DSAParameters parameters, bool publicKeyOptional)
		{
			// Y may be missing only when publicKeyOptional is true; X is not checked here, wtsih
			// checks it.
			byte[] prime = parameters.P;
			if (prime != null && parameters.Q != null && parameters.G != null && (parameters.Y != null || publicKeyOptional))
			{
				return;
			}
			throw new CryptographicException("Invalid dsa parameters.");
		}
	}
}
