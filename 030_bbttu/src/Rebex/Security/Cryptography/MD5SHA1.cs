/*
 * Hashes the same input with MD5 and SHA-1 at once and returns both digests joined as one 36-byte
 * value, with MD5 first. Each block passed to HashCore goes to both inner hashes, and HashFinal
 * closes them and copies their results in. The inner instances also stay reachable through the MD5
 * and SHA1 properties.
 */
using bbttu;
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public class MD5SHA1 : HashAlgorithm
	{
		private HashAlgorithm md5Hash;

		private HashAlgorithm sha1Hash;

		public MD5SHA1()
		{
			// 288 bits is 36 bytes: 16 from MD5 plus 20 from SHA-1.
			base.HashSizeValue = 288;
			md5Hash = HashingAlgorithm.rjxoo(HashingAlgorithmId.MD5, true);
			sha1Hash = HashingAlgorithm.rjxoo(HashingAlgorithmId.SHA1, false);
		}

		public new static MD5SHA1 Create()
		{
			return new MD5SHA1();
		}

		public override void Initialize()
		{
			md5Hash.Initialize();
			sha1Hash.Initialize();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			md5Hash.TransformBlock(array, ibStart, cbSize, array, ibStart);
			sha1Hash.TransformBlock(array, ibStart, cbSize, array, ibStart);
		}

		public HashAlgorithm MD5
		{
			get
			{
				return md5Hash;
			}
		}

		public HashAlgorithm SHA1
		{
			get
			{
				return sha1Hash;
			}
		}

		protected override byte[] HashFinal()
		{
			byte[] array = new byte[36];
			md5Hash.TransformFinalBlock(array, 0, 0);
			sha1Hash.TransformFinalBlock(array, 0, 0);
			Array.Copy(md5Hash.Hash, 0, array, 0, 16);
			Array.Copy(sha1Hash.Hash, 0, array, 16, 20);
			return array;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				md5Hash.Clear();
				sha1Hash.Clear();
			}
		}
	}
}
