/*
 * Request body holding an optional version, an optional requestor name, the list of single
 * requests, and optional extensions. The public constructor wraps each given ghntw in its own
 * OcspSingleRequest. Decoding instead builds members one at a time through imspx, where codes
 * 65536, 65537 and 65538 pair with explicit tags 0, 1 and 2, and puphh checks that the list
 * exists. Encoding collects the present members in order and passes them to jiegb.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace bbttu
{
	internal class OcspTbsRequest : dghzq
	{
		private const int DefaultVersion = 0;
		private Asn1Integer version;
		private AlternativeName requestorName;
		private OcspRequestList requestList;
		private OcspExtensionCollection extensions;
		public OcspRequestList RequestList
		{
			get
			{
				return this.requestList;
			}
		}
		public OcspExtensionCollection Extensions
		{
			get
			{
				OcspExtensionCollection result;
				if ((result = this.extensions) == null)
				{
					result = (this.extensions = OcspExtensionCollection.Create(new OcspExtension[0]));
				}
				return result;
			}
		}

 		internal OcspTbsRequest()
		{
 		}
		public OcspTbsRequest(AlternativeName requestorName, ghntw[] certIds, params OcspExtension[] extensions)
		{
			this.requestorName = requestorName;
			this.requestList = new OcspRequestList();
			ghntw[] array = certIds;
			// certIds is iterated directly, so it must not be null; an empty array gives an empty
			// request list.
			for (int i = 0; i < array.Length; i++)
			{
				ghntw certId = array[i];
				this.requestList.Add(new OcspSingleRequest(certId));
			}
			// Null or empty extensions leave the field null, and the lazy Extensions getter
			// supplies an empty collection later.
			if (extensions != null && extensions.Length != 0)
			{
				this.extensions = OcspExtensionCollection.Create(extensions);
			}
		}
		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			if (p2 != 0)
			{
				switch (p2)
				{
				case 65536:
					this.version = new Asn1Integer();
					return new ExplicitlyTaggedElement(this.version, 0);
				case 65537:
					this.requestorName = new AlternativeName();
					return new ExplicitlyTaggedElement(this.requestorName, 1);
				case 65538:
					this.extensions = new OcspExtensionCollection();
					return new ExplicitlyTaggedElement(this.extensions, 2);
				}
				return null;
			}
			this.requestList = new OcspRequestList();
			return this.requestList;
		}
		void dghzq.puphh()
		{
			if (this.requestList == null)
			{
				throw new CryptographicException("RequestList not found in OcspRequest.");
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
			List<dghzq> list = new List<dghzq>();
			// A version whose gyktw() result is 0, matching DefaultVersion, is left out just like
			// a missing one.
			if (this.version != null && this.version.gyktw() != 0)
			{
				list.Add(new ExplicitlyTaggedElement(this.version, 0));
			}
			if (this.requestorName != null)
			{
				list.Add(new ExplicitlyTaggedElement(this.requestorName, 1));
			}
			list.Add(this.requestList);
			if (this.extensions != null && this.extensions.Count > 0)
			{
				list.Add(new ExplicitlyTaggedElement(this.extensions, 2));
			}
			p0.jiegb(list);
		}
	}
}
