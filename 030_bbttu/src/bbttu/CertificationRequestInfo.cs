/*
 * Holds a version, a subject name, a public key info and an optional attribute collection, and
 * reads and writes them through dghzq. While reading, imspx creates the child for each position.
 * puphh then requires version, subject and key, and passes the check on to the key and the
 * attributes. pujiw writes the fields back in the same order.
 */
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
	internal class CertificationRequestInfo : dghzq
	{
		private Asn1Integer version;
		private dtqkm subject;
		private PublicKeyInfo publicKeyInfo;
		private CryptographicAttributeCollection attributes = new CryptographicAttributeCollection();

		internal CertificationRequestInfo()
		{
			this.version = new Asn1Integer(0);
		}

		/// <summary>
		/// Setting null clears the stored subject; any other name is wrapped in a new dtqkm, and
		/// the getter reads it back through that wrapper's oisil.
		/// </summary>
		public DistinguishedName Subject
		{
			get {
				return this.subject.oisil;
			}
			set {
				if(value == null) {
					this.subject = null;
				} else {
					this.subject = new dtqkm(value);
				}
			}
		}

		/// <summary>
		/// The collection is created with the object and never replaced, so callers fill it in
		/// place, and imspx case 65536 decodes into this same instance.
		/// </summary>
		public CryptographicAttributeCollection Attributes
		{
			get {
				return this.attributes;
			}
		}

		public PublicKeyInfo PublicKeyInfo
		{
			get {
				return this.publicKeyInfo;
			}
			set {
				this.publicKeyInfo = value;
			}
		}

		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}

		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			switch(p2) {
				case 0: {
					this.version = new Asn1Integer();
					return this.version;
				}
				case 1: {
					this.subject = new dtqkm();
					return this.subject;
				}
				case 2: {
					this.publicKeyInfo = new PublicKeyInfo();
					return this.publicKeyInfo;
				}
				case 65536: {
					return new ImplicitlyTaggedElement(this.attributes, 0, txldd.rbsae);
				}
			}
			return null;
		}

		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
		}

		void dghzq.puphh()
		{
			if(this.version == null) {
				throw new System.Security.Cryptography.CryptographicException("Version not found in public key and challenge.");
			}
			if(this.subject == null) {
				throw new System.Security.Cryptography.CryptographicException("Subject not found in public key and challenge.");
			}
			if(this.publicKeyInfo == null) {
				throw new System.Security.Cryptography.CryptographicException("Public key info not found in public key and challenge.");
			}
			this.publicKeyInfo.htxhp();
			this.attributes.dcxwi();
		}

		void dghzq.pujiw(DerEncoder p0)
		{
			// With no attributes the tagged element is left out, so only three elements are
			// written; otherwise a fourth is appended, wrapped with tag 0 just as imspx returns
			// it.
			if(this.attributes.Count == 0) {
				p0.jenbj(new dghzq[] {
					this.version,
					this.subject,
					this.publicKeyInfo
				});
			} else {
				p0.jenbj(new dghzq[] {
					this.version,
					this.subject,
					this.publicKeyInfo,
					new ImplicitlyTaggedElement(this.attributes, 0, txldd.rbsae)
				});
			}
		}
	}
}
