/*
 * Converts elliptic-curve keys between DER-encoded structures or raw point bytes and a binary
 * blob: an 8-byte header (a 32-bit type value, a size byte and three zero bytes) followed by
 * fixed-length fields of that size. Each writer fills a bugib buffer in field order, and the
 * matching reader walks the same buffer and rejects any blob whose type, size marker or length
 * disagrees. Type values in sizeIndependentTypes carry no size marker; the others must have a low
 * byte that matches GetSizeMarker for the key size. Extension methods over pcwpp look up related
 * type values in fixed tables.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace bbttu
{
	internal static class jmwtb
	{
		/// <summary>
		/// Types written with a zero low byte; IsSizeIndependent uses this list to skip the marker
		/// check and select the curve OID by size.
		/// </summary>
		private static List<pcwpp> sizeIndependentTypes = new List<pcwpp>
		{
			pcwpp.wiiri,
			pcwpp.jinsk,
			pcwpp.aectu,
			pcwpp.ijlib,
			pcwpp.otjyl,
			pcwpp.lgfad
		};

		private static List<pcwpp> firstGroupTypes = new List<pcwpp>
		{
			pcwpp.otjyl,
			pcwpp.sgwcn,
			pcwpp.wiiri,
			pcwpp.jinsk
		};

		private static List<pcwpp> secondGroupTypes = new List<pcwpp>
		{
			pcwpp.lgfad,
			pcwpp.hqccf,
			pcwpp.aectu,
			pcwpp.ijlib
		};

		/// <summary>
		/// In the three maps that follow, every listed value maps to itself or to a partner. The
		/// extension methods below index these maps directly, so a value missing from a map throws
		/// KeyNotFoundException.
		/// </summary>
		private static Dictionary<pcwpp, pcwpp> firstTypeMap = new Dictionary<pcwpp, pcwpp>
		{
			{
				pcwpp.fpplb,
				pcwpp.fpplb
			},
			{
				pcwpp.otjyl,
				pcwpp.wiiri
			},
			{
				pcwpp.lgfad,
				pcwpp.aectu
			},
			{
				pcwpp.jinsk,
				pcwpp.wiiri
			},
			{
				pcwpp.wiiri,
				pcwpp.wiiri
			},
			{
				pcwpp.ijlib,
				pcwpp.aectu
			},
			{
				pcwpp.aectu,
				pcwpp.aectu
			},
			{
				pcwpp.hqccf,
				pcwpp.hqccf
			},
			{
				pcwpp.sgwcn,
				pcwpp.sgwcn
			}
		};

		private static Dictionary<pcwpp, pcwpp> secondTypeMap = new Dictionary<pcwpp, pcwpp>
		{
			{
				pcwpp.fpplb,
				pcwpp.fpplb
			},
			{
				pcwpp.otjyl,
				pcwpp.jinsk
			},
			{
				pcwpp.lgfad,
				pcwpp.ijlib
			},
			{
				pcwpp.jinsk,
				pcwpp.jinsk
			},
			{
				pcwpp.wiiri,
				pcwpp.jinsk
			},
			{
				pcwpp.ijlib,
				pcwpp.ijlib
			},
			{
				pcwpp.aectu,
				pcwpp.ijlib
			},
			{
				pcwpp.hqccf,
				pcwpp.hqccf
			},
			{
				pcwpp.sgwcn,
				pcwpp.sgwcn
			}
		};

		/// <summary>
		/// Symmetric pairing: each entry's target maps back to its source, so applying kcwac twice
		/// returns the input.
		/// </summary>
		private static Dictionary<pcwpp, pcwpp> counterpartTypeMap = new Dictionary<pcwpp, pcwpp>
		{
			{
				pcwpp.fpplb,
				pcwpp.fpplb
			},
			{
				pcwpp.otjyl,
				pcwpp.lgfad
			},
			{
				pcwpp.lgfad,
				pcwpp.otjyl
			},
			{
				pcwpp.jinsk,
				pcwpp.ijlib
			},
			{
				pcwpp.wiiri,
				pcwpp.aectu
			},
			{
				pcwpp.ijlib,
				pcwpp.jinsk
			},
			{
				pcwpp.aectu,
				pcwpp.wiiri
			},
			{
				pcwpp.hqccf,
				pcwpp.sgwcn
			},
			{
				pcwpp.sgwcn,
				pcwpp.hqccf
			}
		};

		private static Dictionary<pcwpp, pcwpp> baseTypeMap = new Dictionary<pcwpp, pcwpp>
		{
			{
				pcwpp.fpplb,
				pcwpp.fpplb
			},
			{
				pcwpp.otjyl,
				pcwpp.otjyl
			},
			{
				pcwpp.lgfad,
				pcwpp.lgfad
			},
			{
				pcwpp.jinsk,
				pcwpp.otjyl
			},
			{
				pcwpp.wiiri,
				pcwpp.otjyl
			},
			{
				pcwpp.ijlib,
				pcwpp.lgfad
			},
			{
				pcwpp.aectu,
				pcwpp.lgfad
			},
			{
				pcwpp.hqccf,
				pcwpp.hqccf
			},
			{
				pcwpp.sgwcn,
				pcwpp.sgwcn
			}
		};

		/// <summary>
		/// A factory rather than a shared instance, so each failure from jsyvv gets a new
		/// exception.
		/// </summary>
		private static Func<Exception> unexpectedBlobData = (() => new CryptographicException("Unexpected EC key blob data."));

		public static pcwpp kcwac(this pcwpp type)
		{
			return jmwtb.counterpartTypeMap[type];
		}

		public static pcwpp safsa(this pcwpp type)
		{
			return jmwtb.baseTypeMap[type];
		}

		public static bool nunky(this pcwpp type)
		{
			return jmwtb.firstGroupTypes.Contains(type);
		}

		public static bool xgqbh(this pcwpp type)
		{
			return jmwtb.secondGroupTypes.Contains(type);
		}

		public static pcwpp uocti(this pcwpp type)
		{
			return jmwtb.firstTypeMap[type];
		}

		public static pcwpp htvrz(this pcwpp type)
		{
			return jmwtb.secondTypeMap[type];
		}

		/// <summary>
		/// Writes public key, a zero block and private key, each keySize bytes, so the blob is 8 +
		/// 3 * keySize long. This is the length that wzbwy requires.
		/// </summary>
		public static byte[] owsld(byte[] privateKey, byte[] publicKey, pcwpp type, int keySize)
		{
			byte[] bytes = CcpByteArray.ogtmp(privateKey).jzzcc;
			privateKey = bytes;
			// Also used as the public key when none is given.
			byte[] zeros = new byte[keySize];
			if (publicKey == null)
			{
				publicKey = zeros;
			}
			else if (publicKey.Length != keySize)
			{
				throw new CryptographicException("Unsupported public key size.");
			}
			if (privateKey.Length != keySize)
			{
				throw new CryptographicException("Unsupported private key size.");
			}
			bugib writer = new bugib();
			writer.sgyap((int)type);
			// The size byte holds only 0–255, so larger keys would be truncated here.
			writer.yxapd((byte)privateKey.Length);
			writer.yxapd(0);
			writer.yxapd(0);
			writer.yxapd(0);
			writer.wspsm(publicKey);
			writer.wspsm(zeros);
			writer.wspsm(privateKey);
			return writer.dcilt();
		}

		public static void wzbwy(byte[] blob, out byte[] privateKey, out byte[] publicKey)
		{
			// Reads a blob in the layout written by owsld and accepts only the wiiri and aectu
			// type values.
			bugib reader = new bugib(blob);
			pcwpp type = (pcwpp)reader.siqqc();
			if (type != pcwpp.wiiri && type != pcwpp.aectu)
			{
				throw new CryptographicException("Unsupported EC private key blob.");
			}
			int size = reader.cpdzc();
			reader.glulw(3);
			// Example: size 32 gives 8 + 96 = 104 bytes. Checking this before any reads keeps the
			// field reads inside the blob.
			int expectedLength = 8 + size * 3;
			if (blob.Length != expectedLength)
			{
				throw new CryptographicException("Unexpected EC key blob length.");
			}
			publicKey = new byte[size];
			reader.tvtiz(publicKey, 0, size);
			// The middle block of size bytes is handed to jsyvv together with the exception
			// factory.
			reader.jsyvv(size, jmwtb.unexpectedBlobData);
			privateKey = new byte[size];
			reader.tvtiz(privateKey, 0, size);
			privateKey = new CcpByteArray(privateKey).okcwh();
		}

		public static byte[] cuody(byte[] keyData, pcwpp type, int keySize)
		{
			dsdvh key = new dsdvh();
			DerDecoder.wwyqv(key, keyData);
			byte[] privateKey = key.duggw.jzzcc;
			int size = privateKey.Length;
			// The marker is computed before the size check, so for marked types a size other than
			// 32, 48 or 66 fails here with "Invalid EC key size.".
			byte marker = jmwtb.IsSizeIndependent(type) ? ((byte)0) : jmwtb.GetSizeMarker(size, true);
			if (size != keySize)
			{
				throw new CryptographicException("Unsupported EC key size.");
			}
			byte[] publicKey = key.ihpik.ssnwm;
			if (publicKey.Length == 0)
			{
				throw new CryptographicException("Invalid EC public key.");
			}
			// The public key must start with 4 and hold X and Y of the private key's length each.
			// For a 32-byte key this means 65 bytes.
			if (publicKey[0] != 4)
			{
				throw new CryptographicException("Unsupported EC key.");
			}
			if (publicKey.Length != privateKey.Length * 2 + 1)
			{
				throw new CryptographicException("Unexpected EC public key size.");
			}
			bugib writer = new bugib();
			// The marker is ORed into the type value's low byte. Size-independent types get 0
			// here, so their type is unchanged.
			writer.sgyap((int)(type | (pcwpp)marker));
			writer.yxapd((byte)privateKey.Length);
			writer.yxapd(0);
			writer.yxapd(0);
			writer.yxapd(0);
			// Drops the leading 4, leaving X and Y (2 * size bytes) before the private key.
			writer.eqaan(publicKey, 1, publicKey.Length - 1);
			writer.wspsm(privateKey);
			return writer.dcilt();
		}

		public static byte[] disfg(byte[] blob)
		{
			bugib reader = new bugib(blob);
			int type = reader.siqqc();
			// The mask 0xFFFFFF00 clears the low marker byte. For example, the type value | 52
			// reduces back to the type value.
			pcwpp baseType = (pcwpp)((long)type & 4294967040L);
			int size = reader.cpdzc();
			reader.glulw(3);
			string oid;
			if (!jmwtb.IsSizeIndependent((pcwpp)type))
			{
				if (baseType != pcwpp.sgwcn && baseType != pcwpp.hqccf)
				{
					throw new CryptographicException("Unsupported EC private key blob.");
				}
				byte marker = jmwtb.GetSizeMarker(size, true);
				if ((type & 255) != marker)
				{
					throw new CryptographicException("Unsupported EC private key blob.");
				}
				// Only marked types reach this point, and the NIST table accepts exactly the sizes
				// that GetSizeMarker accepts.
				oid = jmwtb.GetNistCurveOid(size);
			}
			else
			{
				// Size-independent types choose from the sizes 32, 48 and 64. Any other size
				// throws.
				oid = jmwtb.GetBrainpoolCurveOid(size);
			}
			// Adds back the leading 4 that cuody stripped, producing a 1 + 2 * size point.
			byte[] publicKey = new byte[1 + size * 2];
			publicKey[0] = 4;
			reader.tvtiz(publicKey, 1, size * 2);
			byte[] privateKey = new byte[size];
			reader.tvtiz(privateKey, 0, size);
			// Rejects blobs with trailing bytes after the private key, because the reader must
			// land exactly at the end.
			if (reader.pwpad != reader.nczqb)
			{
				throw new CryptographicException("Unexpected EC private key blob data.");
			}
			return DerEncoder.nhvob(new dsdvh(privateKey, publicKey, (Rebex.Security.Cryptography.ObjectIdentifier)oid));
		}

		private static string GetBrainpoolCurveOid(int size)
		{
			switch (size)
			{
			case 32:
				return "1.3.36.3.3.2.8.1.1.7";
			case 48:
				return "1.3.36.3.3.2.8.1.1.11";
			case 64:
				return "1.3.36.3.3.2.8.1.1.13";
			default:
				throw new CryptographicException("Invalid EC key size.");
			}
		}

		private static string GetNistCurveOid(int size)
		{
			switch (size)
			{
			case 32:
				return "1.2.840.10045.3.1.7";
			case 48:
				return "1.3.132.0.34";
			case 66:
				return "1.3.132.0.35";
			default:
				throw new CryptographicException("Invalid EC key size.");
			}
		}

		/// <summary>
		/// With coordinateOnly set, key is a single keySize coordinate followed by a zero block of
		/// the same size. Otherwise key is a point whose leading byte is dropped, and its size
		/// comes from sepvk.jdwik.
		/// </summary>
		public static byte[] zentm(byte[] key, pcwpp type, int keySize, bool coordinateOnly)
		{
			int size;
			byte marker;
			if (coordinateOnly)
			{
				size = key.Length;
				marker = 0;
			}
			else
			{
				size = sepvk.jdwik(key);
				// Public blobs use the unmarked base value, so a 32-byte key gets marker 49 here,
				// while cuody's private blob gets 50.
				marker = jmwtb.IsSizeIndependent(type) ? ((byte)0) : jmwtb.GetSizeMarker(size, false);
			}
			if (size != keySize)
			{
				throw new CryptographicException("Unsupported EC key size.");
			}
			bugib writer = new bugib();
			writer.sgyap((int)(type | (pcwpp)marker));
			writer.yxapd((byte)size);
			writer.yxapd(0);
			writer.yxapd(0);
			writer.yxapd(0);
			if (coordinateOnly)
			{
				writer.wspsm(key);
				byte[] bytes = new byte[keySize];
				writer.wspsm(bytes);
			}
			else
			{
				writer.eqaan(key, 1, key.Length - 1);
			}
			return writer.dcilt();
		}

		/// <summary>
		/// Reverses zentm. coordinateOnly must match the flag used when the blob was written,
		/// because the two layouts differ after the header.
		/// </summary>
		public static byte[] rcbhb(byte[] blob, bool coordinateOnly)
		{
			bugib reader = new bugib(blob);
			int type = reader.siqqc();
			int size = reader.cpdzc();
			reader.glulw(3);
			if (!jmwtb.IsSizeIndependent((pcwpp)type))
			{
				pcwpp baseType = (pcwpp)((long)type & 4294967040L);
				if (baseType != pcwpp.sgwcn && baseType != pcwpp.hqccf)
				{
					throw new CryptographicException("Unsupported EC public key blob.");
				}
				byte marker = jmwtb.GetSizeMarker(size, false);
				if ((type & 255) != marker)
				{
					throw new CryptographicException("Unsupported EC public key blob.");
				}
			}
			byte[] key;
			if (coordinateOnly)
			{
				key = new byte[size];
				reader.tvtiz(key, 0, size);
				// Handles the zero block that zentm appends after a lone coordinate.
				reader.jsyvv(size, jmwtb.unexpectedBlobData);
			}
			else
			{
				key = new byte[1 + size * 2];
				key[0] = 4;
				reader.tvtiz(key, 1, size * 2);
			}
			if (reader.pwpad != reader.nczqb)
			{
				throw new CryptographicException("Unexpected EC public key blob data.");
			}
			return key;
		}

		/// <summary>
		/// Reads only the type value, so a blob shorter than four bytes fails inside the reader.
		/// </summary>
		public static bool yetdf(byte[] blob)
		{
			bugib reader = new bugib(blob);
			return jmwtb.IsSizeIndependent((pcwpp)reader.siqqc());
		}

		private static bool IsSizeIndependent(pcwpp type)
		{
			return jmwtb.sizeIndependentTypes.Contains(type);
		}

		/// <summary>
		/// Base values 1, 3 and 5 for sizes 32, 48 and 66. Private keys add one, and 48 is then
		/// added. Example: size 48 for a private key gives 3 + 1 + 48 = 52.
		/// </summary>
		private static byte GetSizeMarker(int size, bool privateKey)
		{
			int marker;
			switch (size)
			{
			case 32:
				marker = 1;
				break;
			case 48:
				marker = 3;
				break;
			case 66:
				marker = 5;
				break;
			default:
				throw new CryptographicException("Invalid EC key size.");
			}
			if (privateKey)
			{
				marker++;
			}
			return (byte)(marker + 48);
		}
	}
}
