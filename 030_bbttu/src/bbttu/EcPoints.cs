using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// Elliptic-curve point helpers.
	/// </summary>
	internal static class sepvk
	{
		/// <summary>
		/// Gets the coordinate size of an uncompressed point (4, X, Y).
		/// </summary>
		public static int jdwik(byte[] point)
		{
			if (point == null || point.Length < 3 || point[0] != 4 || (point.Length & 1) == 0)
				throw new CryptographicException("Unsupported EC public key.");
			return (point.Length - 1) / 2;
		}
	}
}
