/*
 * One request entry: a ghntw certificate identifier with optional extensions. Decoding creates
 * certId at code 0 and the extensions under explicit tag 0 at code 65536. puphh then requires
 * certId and runs dcxwi on any extensions, and pujiw writes certId followed by the extensions only
 * when there is at least one.
 */
using System.Security.Cryptography;

namespace bbttu
{
	internal class OcspSingleRequest : dghzq
	{
		private ghntw certId;
		private OcspExtensionCollection extensions;
		public ghntw CertId
		{
			get
			{
				return this.certId;
			}
		}
		public OcspExtensionCollection Extensions
		{
			get
			{
				OcspExtensionCollection result;
				// The collection is created empty on first read, so the getter never returns null;
				// reading it adds nothing to the encoding until an item is added.
				if ((result = this.extensions) == null)
				{
					result = (this.extensions = OcspExtensionCollection.Create(new OcspExtension[0]));
				}
				return result;
			}
		}

		internal OcspSingleRequest()
		{
		}
		public OcspSingleRequest(ghntw certId)
		{
			this.certId = certId;
		}
		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			if (p2 != 0)
			{
				if (p2 != 65536)
				{
					return null;
				}
				this.extensions = new OcspExtensionCollection();
				return new ExplicitlyTaggedElement(this.extensions, 0);
			}
			else
			{
				this.certId = new ghntw();
				return this.certId;
			}
		}
		void dghzq.puphh()
		{
			if (this.certId == null)
			{
				throw new CryptographicException("CertID not found in OcspRequest.");
			}
			if (this.extensions != null)
			{
				this.extensions.dcxwi();
			}
		}
		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
		}
		void dghzq.pujiw(DerEncoder p0)
		{
			if (this.extensions == null || this.extensions.Count == 0)
			{
				p0.jenbj(new dghzq[]
				{
					this.certId
				});
				return;
			}
			p0.jenbj(new dghzq[]
			{
				this.certId,
				new ExplicitlyTaggedElement(this.extensions, 0)
			});
		}
	}
}
