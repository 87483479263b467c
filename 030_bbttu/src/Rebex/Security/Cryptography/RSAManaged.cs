using System;
using System.Numerics;
using System.Security.Cryptography;
using bbttu;
using Rebex.Internal;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// RSA computed in managed code (on <see cref="BigInteger"/>): PKCS#1 v1.5 signatures, for the
	/// key sizes the platform's RSA does not take.
	/// </summary>
	public class RSAManaged : RSA
	{
		private const int PublicExponent = 65537;

		private RSAParameters parameters;
		private bool hasKey;

		/// <summary>
		/// Creates an RSA algorithm whose 2048-bit key is made on first use.
		/// </summary>
		public RSAManaged()
			: this(2048)
		{
		}

		/// <summary>
		/// Creates an RSA algorithm whose key of the given size is made on first use.
		/// </summary>
		public RSAManaged(int keySize)
		{
			this.LegalKeySizesValue = new KeySizes[] { new KeySizes(384, 16384, 1) };
			this.KeySize = keySize;
		}

		/// <summary>
		/// The factory of RSA keys of an algorithm name ("rsa" and the key size, e.g. "rsa2048"), or
		/// null for another name.
		/// </summary>
		internal static jfjxq fwgxk(string algorithm)
		{
			int keySize = GetKeySize(algorithm);
			if (keySize < 384 || keySize > 16384)
				return null;
			return new KeyFactory(keySize);
		}

		/// <summary>
		/// The key size of an RSA algorithm name ("rsa" and the key size), or 0 for another name.
		/// </summary>
		internal static int GetKeySize(string algorithm)
		{
			int keySize;
			if (algorithm == null || !algorithm.StartsWith("rsa", StringComparison.Ordinal) || !cpvbk.ndnjx(algorithm.Substring(3), out keySize))
				return 0;
			return keySize;
		}

		public override RSAParameters ExportParameters(bool includePrivateParameters)
		{
			this.EnsureKey();
			RSAParameters result = new RSAParameters();
			result.Modulus = (byte[])this.parameters.Modulus.Clone();
			result.Exponent = (byte[])this.parameters.Exponent.Clone();
			if (includePrivateParameters)
			{
				if (this.parameters.D == null)
					throw new CryptographicException("Private key is not available.");
				result.D = (byte[])this.parameters.D.Clone();
				result.P = (byte[])this.parameters.P.Clone();
				result.Q = (byte[])this.parameters.Q.Clone();
				result.DP = (byte[])this.parameters.DP.Clone();
				result.DQ = (byte[])this.parameters.DQ.Clone();
				result.InverseQ = (byte[])this.parameters.InverseQ.Clone();
			}
			return result;
		}

		public override void ImportParameters(RSAParameters parameters)
		{
			if (parameters.Modulus == null || parameters.Exponent == null)
				throw new CryptographicException("Invalid RSA parameters.");
			RSAParameters key = new RSAParameters();
			key.Modulus = Asn1Integer.tnnrn(parameters.Modulus);
			key.Exponent = Asn1Integer.tnnrn(parameters.Exponent);
			if (parameters.D != null)
			{
				if (parameters.P == null || parameters.Q == null)
					throw new CryptographicException("Invalid RSA parameters.");
				BigInteger d = ToInteger(parameters.D);
				BigInteger p = ToInteger(parameters.P);
				BigInteger q = ToInteger(parameters.Q);
				int half = (key.Modulus.Length + 1) / 2;
				key.D = ToBytes(d, key.Modulus.Length);
				key.P = ToBytes(p, half);
				key.Q = ToBytes(q, half);
				// Missing CRT values are computed from d and the primes.
				key.DP = ToBytes(parameters.DP != null ? ToInteger(parameters.DP) : d % (p - 1), half);
				key.DQ = ToBytes(parameters.DQ != null ? ToInteger(parameters.DQ) : d % (q - 1), half);
				key.InverseQ = ToBytes(parameters.InverseQ != null ? ToInteger(parameters.InverseQ) : BigInteger.ModPow(q, p - 2, p), half);
			}
			this.parameters = key;
			this.KeySizeValue = GetBitLength(ToInteger(key.Modulus));
			this.hasKey = true;
		}

		public override byte[] SignHash(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
		{
			if (hash == null)
				throw new ArgumentNullException("hash");
			CheckPadding(padding);
			this.EnsureKey();
			if (this.parameters.D == null)
				throw new CryptographicException("Private key is not available.");
			int length = this.parameters.Modulus.Length;
			BigInteger m = ToInteger(EncodeDigest(hash, hashAlgorithm, length));
			BigInteger p = ToInteger(this.parameters.P);
			BigInteger q = ToInteger(this.parameters.Q);
			// m^d mod n by the Chinese remainder theorem.
			BigInteger m1 = BigInteger.ModPow(m % p, ToInteger(this.parameters.DP), p);
			BigInteger m2 = BigInteger.ModPow(m % q, ToInteger(this.parameters.DQ), q);
			BigInteger h = (ToInteger(this.parameters.InverseQ) * (m1 - m2)) % p;
			if (h.Sign < 0)
				h += p;
			return ToBytes(m2 + h * q, length);
		}

		public override bool VerifyHash(byte[] hash, byte[] signature, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding)
		{
			if (hash == null)
				throw new ArgumentNullException("hash");
			if (signature == null)
				throw new ArgumentNullException("signature");
			CheckPadding(padding);
			this.EnsureKey();
			int length = this.parameters.Modulus.Length;
			BigInteger n = ToInteger(this.parameters.Modulus);
			BigInteger s = ToInteger(signature);
			if (signature.Length > length || s >= n)
				return false;
			byte[] encoded = ToBytes(BigInteger.ModPow(s, ToInteger(this.parameters.Exponent), n), length);
			return Asn1Integer.xbtil(encoded, EncodeDigest(hash, hashAlgorithm, length));
		}

		/// <summary>
		/// EMSA-PKCS1-v1_5: 00 01 FF..FF 00 and the DigestInfo of the hash.
		/// </summary>
		private static byte[] EncodeDigest(byte[] hash, HashAlgorithmName hashAlgorithm, int length)
		{
			byte[] digestInfo = DerEncoder.nhvob(new DigestInfo(new ObjectIdentifier(GetHashOid(hashAlgorithm)), hash));
			if (digestInfo.Length + 11 > length)
				throw new CryptographicException("The key is too short for the hash.");
			byte[] encoded = new byte[length];
			encoded[1] = 1;
			for (int i = 2; i < length - digestInfo.Length - 1; i++)
				encoded[i] = 0xFF;
			Buffer.BlockCopy(digestInfo, 0, encoded, length - digestInfo.Length, digestInfo.Length);
			return encoded;
		}

		private static string GetHashOid(HashAlgorithmName hashAlgorithm)
		{
			if (hashAlgorithm == HashAlgorithmName.MD5)
				return ObjectIdentifiers.Md5;
			if (hashAlgorithm == HashAlgorithmName.SHA1)
				return ObjectIdentifiers.Sha1;
			if (hashAlgorithm == HashAlgorithmName.SHA256)
				return ObjectIdentifiers.Sha256;
			if (hashAlgorithm == HashAlgorithmName.SHA384)
				return ObjectIdentifiers.Sha384;
			if (hashAlgorithm == HashAlgorithmName.SHA512)
				return ObjectIdentifiers.Sha512;
			throw new CryptographicException("Unsupported hash algorithm.");
		}

		private static void CheckPadding(RSASignaturePadding padding)
		{
			if (padding != RSASignaturePadding.Pkcs1)
				throw new CryptographicException("Padding scheme is not supported for this algorithm.");
		}

		private void EnsureKey()
		{
			if (!this.hasKey)
				this.ImportParameters(GenerateKey(this.KeySize));
		}

		/// <summary>
		/// Makes a key: two random primes of half the size each, e = 65537.
		/// </summary>
		private static RSAParameters GenerateKey(int keySize)
		{
			BigInteger e = PublicExponent;
			while (true)
			{
				BigInteger p = GeneratePrime(keySize - keySize / 2, e);
				BigInteger q = GeneratePrime(keySize / 2, e);
				BigInteger n = p * q;
				if (p == q || GetBitLength(n) != keySize)
					continue;
				if (p < q)
				{
					BigInteger t = p;
					p = q;
					q = t;
				}
				BigInteger phi = (p - 1) * (q - 1);
				BigInteger d = ModInverse(e, phi);
				int length = (keySize + 7) / 8;
				RSAParameters parameters = new RSAParameters();
				parameters.Modulus = ToBytes(n, length);
				parameters.Exponent = ToBytes(e, 3);
				parameters.D = ToBytes(d, length);
				parameters.P = ToBytes(p, 0);
				parameters.Q = ToBytes(q, 0);
				return parameters;
			}
		}

		private static BigInteger GeneratePrime(int bits, BigInteger e)
		{
			int length = (bits + 7) / 8;
			while (true)
			{
				byte[] data = CryptoHelper.GetRandomBytes(length);
				int extra = length * 8 - bits;
				data[0] &= (byte)(0xFF >> extra);
				// The two top bits are set so that the product has the full size; the number is odd.
				data[0] |= (byte)(0xC0 >> extra);
				if (extra == 7)
					data[1] |= 0x80;
				data[length - 1] |= 1;
				BigInteger candidate = ToInteger(data);
				if (BigInteger.GreatestCommonDivisor(candidate - 1, e) == 1 && IsProbablePrime(candidate))
					return candidate;
			}
		}

		private static readonly int[] SmallPrimes = { 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97 };

		/// <summary>
		/// Miller-Rabin test with random bases, after trial division by small primes.
		/// </summary>
		private static bool IsProbablePrime(BigInteger n)
		{
			foreach (int prime in SmallPrimes)
			{
				if (n == prime)
					return true;
				if (n % prime == 0)
					return false;
			}
			BigInteger d = n - 1;
			int r = 0;
			while (d.IsEven)
			{
				d >>= 1;
				r++;
			}
			int length = n.ToByteArray().Length;
			for (int round = 0; round < 40; round++)
			{
				BigInteger a;
				do
				{
					byte[] data = CryptoHelper.GetRandomBytes(length);
					data[data.Length - 1] &= 0x7F;
					a = new BigInteger(data) % (n - 3) + 2;
				} while (a < 2);
				BigInteger x = BigInteger.ModPow(a, d, n);
				if (x == 1 || x == n - 1)
					continue;
				bool composite = true;
				for (int i = 1; i < r; i++)
				{
					x = BigInteger.ModPow(x, 2, n);
					if (x == n - 1)
					{
						composite = false;
						break;
					}
				}
				if (composite)
					return false;
			}
			return true;
		}

		private static BigInteger ModInverse(BigInteger a, BigInteger m)
		{
			BigInteger t = 0, newT = 1, r = m, newR = a;
			while (newR != 0)
			{
				BigInteger quotient = r / newR;
				BigInteger temp = t - quotient * newT;
				t = newT;
				newT = temp;
				temp = r - quotient * newR;
				r = newR;
				newR = temp;
			}
			if (r != 1)
				throw new CryptographicException("Invalid RSA key.");
			return t.Sign < 0 ? t + m : t;
		}

		private static int GetBitLength(BigInteger value)
		{
			byte[] data = ToBytes(value, 0);
			int bits = data.Length * 8;
			for (int mask = 0x80; mask != 0 && (data[0] & mask) == 0; mask >>= 1)
				bits--;
			return bits;
		}

		/// <summary>Reads an unsigned big-endian number.</summary>
		private static BigInteger ToInteger(byte[] data)
		{
			byte[] little = new byte[data.Length + 1];
			for (int i = 0; i < data.Length; i++)
				little[i] = data[data.Length - 1 - i];
			return new BigInteger(little);
		}

		/// <summary>Writes an unsigned big-endian number, left-padded to length (0: no padding).</summary>
		private static byte[] ToBytes(BigInteger value, int length)
		{
			byte[] little = value.ToByteArray();
			int count = little.Length;
			while (count > 1 && little[count - 1] == 0)
				count--;
			byte[] data = new byte[Math.Max(count, length)];
			for (int i = 0; i < count; i++)
				data[data.Length - 1 - i] = little[i];
			return data;
		}

		/// <summary>
		/// Creates keys of one size on <see cref="RSAManaged"/>.
		/// </summary>
		private class KeyFactory : jfjxq
		{
			private readonly int keySize;

			public KeyFactory(int keySize)
			{
				this.keySize = keySize;
			}

			public qwuda ebkvx()
			{
				return new uzsps(new RSAManaged(this.keySize), true);
			}

			public qwuda scizm(PrivateKeyInfo privateKey)
			{
				RSAManaged rsa = new RSAManaged(this.keySize);
				rsa.ImportParameters(privateKey.GetRSAParameters());
				return new uzsps(rsa, true);
			}

			public qwuda spiid(PublicKeyInfo publicKey)
			{
				RSAManaged rsa = new RSAManaged(this.keySize);
				rsa.ImportParameters(publicKey.GetRSAParameters());
				return new uzsps(rsa, true);
			}
		}
	}
}
