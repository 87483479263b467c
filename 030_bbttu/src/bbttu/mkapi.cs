/*
 * Gathers shared helpers for calling the CNG BCrypt API. They read integer and struct properties
 * from algorithm handles, map cipher modes and hash sizes to CNG values, convert between bits and
 * bytes, and allocate unmanaged buffers sized for CNG objects. Each property read allocates a
 * buffer, calls BCryptGetProperty, routes the status through zegqj.fqxbx and copies the result
 * out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace bbttu {
	[SecuritySafeCritical]
	internal static class mkapi {
		public const int oioxa = 0x14;
		public const int fpqxq = 0x20;
		public const int wfykx = 0x40;
		public static readonly byte[] coaem;
		private static readonly Dictionary<CipherMode, string> chainingModes;
		public static zegqj.wejep mnlvd;
		static mkapi() {
			mnlvd = new zegqj.wejep(System.IntPtr.Zero);
			// Stored as UTF-16 bytes, the wide-string form that CNG property values take.
			coaem = Encoding.Unicode.GetBytes("ChainingModeGCM");
			chainingModes = new Dictionary<CipherMode, string>() {
				{
					CipherMode.CBC, "ChainingModeCBC"
				}, {
					CipherMode.ECB, "ChainingModeECB"
				}
			};
		}
		public static int epfxh(int bytes) {
			return bytes * 8;
		}
		/// <summary>
		/// Only CBC and ECB are mapped; any other mode makes the dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		public static string nixzk(CipherMode mode) {
			return chainingModes[mode];
		}
		public static int pdxhs(string propertyName, System.Runtime.InteropServices.SafeHandle objHandle) {
			if (objHandle == null) {
				throw new System.ArgumentNullException("objHandle");
			}
			// The property is read into 4 bytes and decoded with BitConverter in machine byte
			// order, so this suits only 32-bit integer properties.
			byte[] buffer = new byte[4];
			int resultLength = 0;
			zegqj.fqxbx(zegqj.BCryptGetProperty(objHandle, propertyName, buffer, buffer.Length, ref resultLength, 0));
			return System.BitConverter.ToInt32(buffer, 0);
		}
		public static zegqj.ehhzl ghrca(vrakk algHandle) {
			return GetProperty<zegqj.ehhzl>("AuthTagLength", (zegqj.xvqdo)algHandle);
		}
		public static KeySizes[] tphrz(vrakk algHandle) {
			zegqj.ctpes lengths = GetProperty<zegqj.ctpes>(zegqj.hygiw, (zegqj.xvqdo)algHandle);
			return new KeySizes[]{
				ghsgb(lengths)
			};
		}
		public static KeySizes ghsgb(zegqj.ctpes lengths) {
			return new KeySizes(lengths.qsyqk, lengths.znooq, lengths.eigcu);
		}
		/// <summary>
		/// Maps a byte length to a CNG hash value: 20 gives esvqk, 32 gives kseoc and 64 gives
		/// qcbgh. Any other size throws.
		/// </summary>
		public static zegqj.tihbu tsyzw(int hashSize) {
			if (hashSize == oioxa) {
				return zegqj.tihbu.esvqk;
			}
			if (hashSize == fpqxq) {
				return zegqj.tihbu.kseoc;
			}
			if (hashSize == wfykx) {
				return zegqj.tihbu.qcbgh;
			}
			throw new ArgumentOutOfRangeException("hashSize");
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int uesqx(int bits) {
			return bits >> 3;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool oepew(int p0, int p1, int p2) {
			return jdwat.bxqfp(p0, p1, p2);
		}
		/// <summary>
		/// Returns null unless cpvbk.cycfy or cpvbk.rjwoa is set. Otherwise the caller receives the
		/// unmanaged buffer with its length and must dispose it.
		/// </summary>
		public static System.Tuple<zegqj.wejep, int> uuugl(vrakk algHandle) {
			if (!cpvbk.cycfy && !cpvbk.rjwoa) {
				return null;
			}
			int objectLength = pdxhs(zegqj.rkbdl, (zegqj.xvqdo)algHandle);
			return System.Tuple.Create<zegqj.wejep, int>(new zegqj.wejep(Marshal.AllocHGlobal(objectLength)), objectLength);
		}
		private static TR GetProperty<TR>(string propertyName, System.Runtime.InteropServices.SafeHandle algHandle) {
			if (algHandle == null) {
				throw new ArgumentNullException("algHandle");
			}
			if (algHandle.IsInvalid) {
				throw new ArgumentException("algHandle");
			}
			// TR must be a marshalable struct. Marshal.SizeOf sets the buffer size, and the value
			// is copied out before the using frees the buffer.
			Type resultType = typeof(TR);
			int size = Marshal.SizeOf(resultType);
			using (zegqj.wejep buffer = new zegqj.wejep(Marshal.AllocHGlobal(size))) {
				int resultLength = 0;
				zegqj.fqxbx(zegqj.BCryptGetProperty(algHandle, propertyName, buffer.DangerousGetHandle(), size, ref resultLength, 0));
				return (TR)Marshal.PtrToStructure(buffer.DangerousGetHandle(), resultType);
			}
		}
	}
}
