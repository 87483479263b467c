/*
 * The encoding, decoding and finishing calls made through dghzq are all forwarded to one
 * ImplicitlyTaggedElement, so this class only chooses which inner element and tag to wrap. Status
 * casts a value read from that choice to zmuen, and IsGood compares it with zmuen.yffxm.
 * RevokedInfo is null unless the inner element is an OcspRevokedInfo.
 */
using System;

namespace bbttu
{
	/// <summary>
	/// Holds one of three choices, built with tags 0, 1 or 2. Only tag 1 carries an
	/// OcspRevokedInfo; the other two carry an empty CcpNull.
	/// </summary>
	internal class OcspCertStatus : dghzq
	{
		private readonly ImplicitlyTaggedElement  choice;
		public bool IsGood
		{
			get
			{
				return this.Status == zmuen.yffxm;
			}
		}
		public zmuen Status
		{
			get
			{
				return (zmuen)this.choice.qjclj;
			}
		}
		public OcspRevokedInfo RevokedInfo
		{
			get
			{
				return this.choice.jfebl as OcspRevokedInfo;
			}
		}

		private OcspCertStatus(dghzq inner, int tag, txldd type)
		{
			this.choice = new ImplicitlyTaggedElement(inner, tag, type);
		}
		/// <summary>
		/// Maps codes 65536, 65537 and 65538 to tags 0, 1 and 2, each with a new empty inner
		/// element that decoding fills later. The method ignores p0 and p1, and any other code
		/// yields null.
		/// </summary>
		internal static OcspCertStatus CreateChoice(txldd p0, bool p1, int p2)
		{
			switch (p2)
			{
			case 65536:
				return new OcspCertStatus(new CcpNull(), 0, txldd.ptcpf);
			case 65537:
				return new OcspCertStatus(new OcspRevokedInfo(), 1, txldd.jjqjw);
			case 65538:
				return new OcspCertStatus(new CcpNull(), 2, txldd.ptcpf);
			}
			return null;
		}
		public static OcspCertStatus CreateGood()
		{
			return new OcspCertStatus(new CcpNull(), 0, txldd.ptcpf);
		}
		public static OcspCertStatus CreateRevoked(Rebex.Security.Cryptography.Pkcs.RevocationReason p0, DateTime p1)
		{
			return new OcspCertStatus(new OcspRevokedInfo(p0, p1), 1, txldd.jjqjw);
		}
		public static OcspCertStatus CreateUnknown()
		{
			return new OcspCertStatus(new CcpNull(), 2, txldd.ptcpf);
		}
		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			this.choice.uwbbg(p0, p1, p2);
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			return this.choice.imspx(p0, p1, p2);
		}
		void dghzq.puphh()
		{
			this.choice.puphh();
		}
		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
			this.choice.jadec(p0, p1, p2);
		}
		/// <summary>
		/// Hands the choice itself to the encoder rather than calling the choice's own pujiw.
		/// </summary>
		void dghzq.pujiw(DerEncoder p0)
		{
			p0.dgtym(this.choice);
		}
	}
}
