/*
 * Converts DSA keys between PKCS key-info objects and a CNG DSA blob layout whose field sizes
 * follow the length of Q rather than being fixed. Writing first checks the parameters through
 * DsaPrimitives. It then emits a header, the seed section, Q, P, G, Y and, for private keys, X.
 * Reading walks the same order back into DSAParameters.
 */
namespace bbttu {
	internal class pmiun : tmnfg, whmtk, oxewz {
		public Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo abxjl(byte[] keyBlob) {
			return new Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo(this.ReadKeyBlob(keyBlob, true));
		}
		public byte[] iuauk(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKeyInfo) {
			if (privateKeyInfo == null) {
				throw new System.ArgumentNullException("privateKeyInfo");
			}
			System.Security.Cryptography.DSAParameters parameters = privateKeyInfo.GetDSAParameters();
			return this.WriteKeyBlob(ref parameters, true);
		}
		public Rebex.Security.Cryptography.Pkcs.PublicKeyInfo wgyds(byte[] keyBlob) {
			return new Rebex.Security.Cryptography.Pkcs.PublicKeyInfo(this.ReadKeyBlob(keyBlob, false));
		}
		public byte[] ivobn(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKeyInfo) {
			if (publicKeyInfo == null) {
				throw new System.ArgumentNullException("publicKeyInfo");
			}
			System.Security.Cryptography.DSAParameters parameters = publicKeyInfo.GetDSAParameters();
			return this.WriteKeyBlob(ref parameters, false);
		}
		private byte[] WriteKeyBlob(ref System.Security.Cryptography.DSAParameters parameters, bool includePrivate) {
			DsaPrimitives.zfbkj(ref parameters, includePrivate);
			if (includePrivate) {
				DsaPrimitives.wtsih(ref parameters);
			}
			int groupSize = parameters.Q.Length;
			int keyLength = parameters.P.Length;
			int headerSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(zegqj.lyhuj));
			// seedLength is the seed's own length only when both a seed and a positive counter
			// exist, which matches the branch below that writes them. Otherwise groupSize bytes
			// are reserved.
			int seedLength = (parameters.Seed != null && parameters.Counter > 0) ? parameters.Seed.Length : groupSize;
			// Example: with P and G of 256 bytes and Q of 32, size is headerSize + 32 + 32 + 256 +
			// 256 + 256, plus the length of X for a private key. The last keyLength term is the Y
			// slot.
			int size = headerSize + seedLength + groupSize + parameters.P.Length + parameters.G.Length + keyLength;
			if (includePrivate) {
				size += parameters.X.Length;
			}
			byte[] blob = new byte[size];
			bugib writer = new bugib(blob);
			int magic = includePrivate ? 0x32565044 : 0x32425044;
			writer.jbhuf(magic);
			writer.jbhuf(keyLength);
			// The hash algorithm is picked from the length of Q, so a Q of any size other than 20,
			// 32 or 64 bytes makes tsyzw throw.
			zegqj.tihbu hashAlgorithm = mkapi.tsyzw(groupSize);
			writer.jbhuf((int)hashAlgorithm);
			writer.jbhuf(1);
			if (parameters.Counter <= 0 || parameters.Seed == null) {
				writer.jbhuf(groupSize);
				writer.jbhuf(groupSize);
				// Without a seed, the counter and seed area of 4 + groupSize bytes is filled with
				// 255.
				writer.vstuy(255, groupSize + 4);
			} else {
				writer.jbhuf(parameters.Seed.Length);
				writer.jbhuf(groupSize);
				writer.sgyap(parameters.Counter);
				writer.wspsm(parameters.Seed);
			}
			writer.wspsm(parameters.Q);
			writer.wspsm(parameters.P);
			writer.wspsm(parameters.G);
			if (includePrivate) {
				// This writes the public value before the private one, keeping the public
				// and private layouts aligned. A private key may lack Y; its keyLength bytes are
				// then left zero.
				if (parameters.Y != null) {
					writer.wspsm(parameters.Y);
				} else {
					writer.mxggh(keyLength);
				}
				writer.wspsm(parameters.X);
				return blob;
			}
			writer.wspsm(parameters.Y);
			return blob;
		}
		private System.Security.Cryptography.DSAParameters ReadKeyBlob(byte[] keyBlob, bool includePrivate) {
			if (keyBlob == null) {
				throw new System.ArgumentNullException("keyBlob");
			}
			System.Security.Cryptography.DSAParameters parameters;
			parameters = new System.Security.Cryptography.DSAParameters();
			bugib reader = new bugib(keyBlob);
			DsaPrimitives.uzkwl(reader, includePrivate);
			// The two skipped ints are the hash algorithm and the constant 1 written by
			// WriteKeyBlob.
			int keyLength = reader.svehu();
			reader.svehu();
			reader.svehu();
			int seedLength = reader.svehu();
			int groupSize = reader.svehu();
			int counter = reader.siqqc();
			// Field lengths come from the header: the seed uses seedLength, Q and X use groupSize,
			// and P, G and Y use keyLength.
			byte[] seed = reader.zxsbj(seedLength);
			byte[] q = reader.zxsbj(groupSize);
			byte[] p = reader.zxsbj(keyLength);
			byte[] g = reader.zxsbj(keyLength);
			byte[] y = reader.zxsbj(keyLength);
			byte[] x = includePrivate ? reader.zxsbj(groupSize) : null;
			parameters.Counter = counter;
			parameters.Seed = seed;
			parameters.P = p;
			parameters.Q = q;
			parameters.G = g;
			parameters.Y = y;
			if (includePrivate) {
				parameters.X = x;
			}
			return parameters;
		}
	}
}
