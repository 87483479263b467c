/*
 * Converts DSA keys between PKCS key-info objects and a CNG DSA blob layout with a fixed 20-byte
 * seed, Q and private value, plus a 4-byte counter. Writing checks the parameters through
 * DsaPrimitives. It then emits the magic, the length of P, the counter and seed, Q, P, G, and then
 * either Y or, for private keys, the Y slot followed by X. Reading walks the same order.
 */
namespace bbttu {
	internal class vosyf : tmnfg, whmtk, oxewz {
		private const int SeedLength = 0x14;
		private const int PrivateKeyLength = SeedLength;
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
			int keyLength = parameters.P.Length;
			// With a 128-byte P and G, this is the sivdd size plus 384, or plus 404 for a private
			// key. The third term is the Y slot.
			int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(zegqj.sivdd)) + parameters.P.Length + parameters.G.Length + keyLength;
			if (includePrivate) {
				size += PrivateKeyLength;
			}
			byte[] blob = new byte[size];
			bugib writer = new bugib(blob);
			int magic = includePrivate ? 0x56505344 : 0x42505344;
			writer.jbhuf(magic);
			writer.jbhuf(parameters.P.Length);
			if (parameters.Counter <= 0 || parameters.Seed == null) {
				// When the counter or seed is missing, 24 bytes of 255 fill the 4-byte counter and
				// the 20-byte seed.
				writer.vstuy(255, 24);
			} else {
				writer.jbhuf(parameters.Counter);
				writer.wspsm(parameters.Seed);
			}
			writer.wspsm(parameters.Q);
			writer.wspsm(parameters.P);
			writer.wspsm(parameters.G);
			if (includePrivate) {
				// For a private key the Y slot is passed over with mxggh even when Y is present,
				// so only X carries key material.
				writer.mxggh(keyLength);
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
			int keyLength = reader.svehu();
			int counter = reader.svehu();
			byte[] seed = reader.zxsbj(SeedLength);
			// Q is read at the fixed SeedLength of 20 bytes and X at PrivateKeyLength, so only P,
			// G and Y depend on the header's keyLength.
			byte[] q = reader.zxsbj(SeedLength);
			byte[] p = reader.zxsbj(keyLength);
			byte[] g = reader.zxsbj(keyLength);
			byte[] y = reader.zxsbj(keyLength);
			byte[] x = includePrivate ? reader.zxsbj(PrivateKeyLength) : null;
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
