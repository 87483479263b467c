using System;
using System.Security.Cryptography;
using System.Linq;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	/// <summary>
	/// Provides primitives for Diffie-Hellman key exchange algorithm.
	/// </summary>
	/// <exclude/>
	internal class DiffieHellmanPrimitives:tmnfg,whmtk,oxewz
	{
		/// <summary>
		/// Error message: Expected BCRYPT_DH_KEYBLOB with private key.
		/// </summary>
		private const string PrivateKeyExpectedMessage = "Expected BCRYPT_DH_KEYBLOB with private key.";

		/// <summary>
		/// Error message: Expected BCRYPT_DH_KEYBLOB with public key.
		/// </summary>
		private const string PublicKeyExpectedMessage = "Expected BCRYPT_DH_KEYBLOB with public key.";

		/// <summary>
		/// Error message: Invalid Diffie-Hellman parameters.
		/// </summary>
		private const string InvalidParametersMessage = "Invalid Diffie-Hellman parameters.";


		/// <summary>
		/// PKCS#8 and public-key-info conversions are not supported for this algorithm and always
		/// throw.
		/// </summary>
		public PrivateKeyInfo abxjl(byte[] p0)
		{
			throw new NotSupportedException();
		}

		public byte[] iuauk(PrivateKeyInfo p0)
		{
			throw new NotSupportedException();
		}

		public PublicKeyInfo wgyds(byte[] p0)
		{
			throw new NotSupportedException();
		}
			
		public byte[] ivobn(PublicKeyInfo p0)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Converts a BCRYPT_DH public key BLOB to <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" />.
		/// </summary>
		/// <param name="keyBlob">The BLOB to convert.</param>
		/// <returns>
		/// A <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" /> that represents the converted
		///  BCRYPT_DH structure.
		/// </returns>
		public static DiffieHellmanParameters dnjhr(byte[] keyBlob)
		{
			return DecodeKeyBlob(keyBlob, privateKey: false);
		}

		/// <summary>
		/// Converts a BCRYPT_DH private key BLOB to <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" />.
		/// </summary>
		/// <param name="keyBlob">The BLOB to convert.</param>
		/// <returns>
		/// A <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" /> that represents the converted
		///  BCRYPT_DH structure.
		/// </returns>
		public static DiffieHellmanParameters pyogy(byte[] keyBlob)
		{
			return DecodeKeyBlob(keyBlob, privateKey: true);
		}

		/// <summary>
		/// Converts a BCRYPT_DH public key BLOB to public key.
		/// </summary>
		/// <param name="keyBlob">The BLOB to convert.</param>
		/// <returns>
		/// A returns public key that represents the converted BCRYPT_DH structure.
		/// </returns>
		public static byte[] pchoh(byte[] keyBlob)
		{
			// Only Y is returned; P and G are decoded but discarded.
			return DecodeKeyBlob(keyBlob, false).Y;
		}
				
		/// <summary>
		/// Converts the Diffie-Hellman parameters from <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" /> to a BCRYPT_DH structure.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="includePrivateKey"><c>true</c> to write a private key BLOB.</param>
		/// <param name="includePublicKey"><c>true</c> to include the public key.</param>
		/// <returns>A byte array that represents the converted BCRYPT_DH structure.</returns>
		public static byte[] gdiix(DiffieHellmanParameters parameters, bool includePrivateKey, bool includePublicKey)
		{
			// When neither flag is set, a parameters-only blob is written; its header is a
			// different struct and starts with the total blob length.
			bool parametersOnly = !includePrivateKey && !includePublicKey;
			if (includePrivateKey)
			{
				includePublicKey = true;
			}
			if (includePublicKey && (parameters.Y == null || parameters.Y.Length == 0))
			{
				throw new CryptographicException("Invalid Diffie-Hellman parameters.");
			}
			if (parameters.G == null || parameters.P == null)
			{
				throw new CryptographicException("Invalid Diffie-Hellman parameters.");
			}
			if (includePrivateKey && (parameters.X == null || parameters.X.Length == 0))
			{
				throw new CryptographicException("Invalid Diffie-Hellman parameters.");
			}
			// Every field is brought to the length of P, because the blob records a single length
			// that applies to all fields.
			NormalizeLengths(ref parameters, includePrivateKey, includePublicKey);
			int num = parameters.P.Length;
			// For example, with a 256-byte P a public blob is header + 3 × 256 bytes and a private
			// blob is header + 4 × 256 bytes.
			int num2 = (parametersOnly ? Marshal.SizeOf(typeof(zegqj.iritx)) : Marshal.SizeOf(typeof(zegqj.ekeid)));
			num2 += num + num;
			if (includePublicKey)
			{
				num2 += num;
			}
			if (includePrivateKey)
			{
				num2 += num;
			}
			byte[] array = new byte[num2];
			bugib writer = new bugib(array);
			// One magic value per layout: private, public or parameters only. DecodeKeyBlob checks
			// the first two of these values.
			int magic = (includePrivateKey ? 1448101956 : (includePublicKey ? 1112557636 : 1297107012));
			if (parametersOnly)
			{
				writer.jbhuf(num2);
			}
			writer.jbhuf(magic);
			writer.jbhuf(num);
			// Field order is P, G, then Y, then X; DecodeKeyBlob reads the fields in this same
			// order.
			writer.wspsm(parameters.P);
			writer.wspsm(parameters.G);
			if (includePublicKey)
			{
				writer.wspsm(parameters.Y);
			}
			if (includePrivateKey)
			{
				writer.wspsm(parameters.X);
			}
			return array;
		}
		
		/// <summary>
		/// Decodes a BCRYPT_DH structure.
		/// </summary>
		/// <param name="keyBlob">The BLOB to convert.</param>
		/// <param name="privateKey"><c>true</c> to decode a private key BLOB.</param>
		/// <returns>
		/// A <see cref="T:Rebex.Security.Cryptography.DiffieHellmanParameters" /> that represents the converted
		///  BCRYPT_DH structure.
		/// </returns>
		private static DiffieHellmanParameters DecodeKeyBlob(byte[] keyBlob, bool privateKey)
		{
			if (keyBlob == null)
			{
				throw new ArgumentNullException("keyBlob");
			}
			bugib reader = new bugib(keyBlob);
			int num = reader.svehu();
			if (privateKey && num != 1448101956)
			{
				throw new CryptographicException("Expected BCRYPT_DH_KEYBLOB with private key.");
			}
			if (!privateKey && num != 1112557636)
			{
				throw new CryptographicException("Expected BCRYPT_DH_KEYBLOB with public key.");
			}
			int size = reader.svehu();
			// A private blob also stores Y before X, so Y is always read. Every field is read at
			// the single length taken from the header.
			byte[] data = reader.zxsbj(size);
			byte[] data2 = reader.zxsbj(size);
			byte[] data3 = reader.zxsbj(size);
			data = sjeli.hppfq(data);
			data2 = sjeli.hppfq(data2);
			data3 = sjeli.hppfq(data3);
			DiffieHellmanParameters diffieHellmanParameters = new DiffieHellmanParameters
			{
				P = data,
				G = data2,
				Y = data3
			};
			if (privateKey)
			{
				byte[] data4 = reader.zxsbj(size);
				data4 = sjeli.hppfq(data4);
				diffieHellmanParameters.X = data4;
			}
			return diffieHellmanParameters;
		}

		private static void NormalizeLengths(ref DiffieHellmanParameters parameters, bool includePrivateKey, bool includePublicKey)
		{
			// P is normalized first because its length is the target for G, X and Y. A longer
			// field goes through hppfq and a shorter one is extended by kalng to that length.
			parameters.P = sjeli.hppfq(parameters.P);
			int num = parameters.P.Length;
			if (parameters.G.Length > num)
			{
				parameters.G = sjeli.hppfq(parameters.G);
			}
			if (parameters.G.Length < num)
			{
				parameters.G = sjeli.kalng(parameters.G, num);
			}
			if (includePrivateKey)
			{
				if (parameters.X.Length > num)
				{
					parameters.X = sjeli.hppfq(parameters.X);
				}
				if (parameters.X.Length < num)
				{
					parameters.X = sjeli.kalng(parameters.X, num);
				}
			}
			if (!includePublicKey)
			{
				return;
			}
			if (parameters.Y.Length > num)
			{
				parameters.Y = sjeli.hppfq(parameters.Y);
			}
			if (parameters.Y.Length < num)
			{
				parameters.Y = sjeli.kalng(parameters.Y, num);
			}
		}
	}
}
