/*
 * Computes a one-shot CNG digest of a byte array, using an algorithm handle it is given but does
 * not own, so Dispose releases nothing. Each BCrypt status passes through zegqj.fqxbx.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace bbttu {
	[SecuritySafeCritical]
	internal class jrusk : IDisposable {
		private readonly vrakk hashAlgHandle;
		public jrusk(vrakk hashAlgHandle) {
			if (hashAlgHandle == null) {
				throw new ArgumentNullException("hashAlgHandle");
			}
			this.hashAlgHandle = hashAlgHandle;
		}
		public void Dispose() {
		}
		public byte[] xsbys(byte[] inputData) {
			if (inputData == null) {
				throw new ArgumentNullException("inputData");
			}
			int objectLength = mkapi.pdxhs(zegqj.rkbdl, (zegqj.xvqdo)hashAlgHandle);
			// The hash object buffer is sized from the provider's object-length property. The
			// inner using closes the hash handle before this buffer is freed, because CNG uses the
			// buffer for as long as the handle is open.
			using (zegqj.wejep hashObject = new zegqj.wejep(Marshal.AllocHGlobal(objectLength))) {
				zegqj.oraas hashHandle;
				zegqj.fqxbx(zegqj.BCryptCreateHash((zegqj.xvqdo)hashAlgHandle, out hashHandle, hashObject, objectLength, null, 0, 0));
				using (zegqj.oraas hash = hashHandle) {
					zegqj.fqxbx(zegqj.BCryptHashData(hashHandle, inputData, inputData.Length, 0));
					byte[] lengthBuffer = new byte[4];
					int resultLength = 0;
					zegqj.fqxbx(zegqj.BCryptGetProperty((SafeHandle)hashHandle, "HashDigestLength", lengthBuffer, lengthBuffer.Length, ref resultLength, 0));
					int digestLength = BitConverter.ToInt32(lengthBuffer, 0);
					byte[] digest = new byte[digestLength];
					zegqj.fqxbx(zegqj.BCryptFinishHash(hashHandle, digest, digestLength, 0));
					return digest;
				}
			}
		}
	}
}
