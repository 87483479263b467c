/*
 * Converts strings and byte arrays to and from GZip-compressed bytes, with Base64 wrappers for
 * carrying the compressed data as text. Strings are encoded as UTF-8 before compressing and
 * decoded as UTF-8 after, so Unzip and UnzipFromBase64 reverse Zip(string) and
 * ZipToBase64(string). Every method copies data through the private CopyTo helper.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GARVARO.Infrastructure.Utils
{
	public class CompressHelper
	{
		public static string ZipToBase64(string str)
		{
			return Convert.ToBase64String(Zip(str));
		}

		public static string ZipToBase64(byte[] bytes)
		{
			return Convert.ToBase64String(Zip(bytes));
		}

		public static string UnzipFromBase64(string str)
		{
			return Unzip(Convert.FromBase64String(str));
		}

		public static byte[] Zip(string str)
		{
			var bytes = Encoding.UTF8.GetBytes(str);
			using (MemoryStream msi = new MemoryStream(bytes))
			using (MemoryStream mso = new MemoryStream())
			{
				// The GZipStream has to be disposed before mso.ToArray so that its final block and
				// footer are written to mso; reading mso inside this using would give truncated
				// data.
				using (GZipStream gs = new GZipStream(mso, CompressionMode.Compress))
				{
					CopyTo(msi, gs);
				}
				return mso.ToArray();
			}
		}

		public static byte[] Zip(byte[] bytes)
		{
			using (MemoryStream msi = new MemoryStream(bytes))
			using (MemoryStream mso = new MemoryStream())
			{
				using (GZipStream gs = new GZipStream(mso, CompressionMode.Compress))
				{
					CopyTo(msi, gs);
				}
				return mso.ToArray();
			}
		}

		/// <summary>
		/// Input must be GZip data; any other format makes the decompressing read throw.
		/// </summary>
		public static string Unzip(byte[] bytes)
		{
			using (MemoryStream msi = new MemoryStream(bytes))
			using (MemoryStream mso = new MemoryStream())
			{
				using (GZipStream gs = new GZipStream(msi, CompressionMode.Decompress))
				{
					CopyTo(gs, mso);
				}
				return Encoding.UTF8.GetString(mso.ToArray());
			}
		}

		public static byte[] UnzipToBytes(byte[] bytes)
		{
			using (MemoryStream msi = new MemoryStream(bytes))
			using (MemoryStream mso = new MemoryStream())
			{
				using (GZipStream gs = new GZipStream(msi, CompressionMode.Decompress))
				{
					CopyTo(gs, mso);
				}
				return mso.ToArray();
			}
		}

		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0, which marks the end of the stream; a
		/// short read writes just the numRead bytes.
		/// </summary>
		private static void CopyTo(Stream source, Stream dest)
		{
			byte[] buffer = new byte[4096];
			int numRead;
			while ((numRead = source.Read(buffer, 0, buffer.Length)) != 0)
			{
				dest.Write(buffer, 0, numRead);
			}
		}
	}
}
