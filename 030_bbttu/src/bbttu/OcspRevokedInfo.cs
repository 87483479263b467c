/*
 * Holds a revocation time and an optional reason. During decoding, imspx creates revocationTime
 * and reasonCode as they are met, and puphh then copies reasonCode into the public
 * RevocationReason. Encoding writes the time and, only when reasonCode exists, the reason wrapped
 * under explicit tag 0.
 */
using System;
using System.Collections.Generic;

namespace bbttu
{
	internal class OcspRevokedInfo : dghzq
	{
		private Asn1Time                           revocationTime;
		private Rebex.Security.Cryptography.Pkcs.RevocationReason                    revocationReason;
		private CcpUChar                            reasonCode;

		public DateTime RevocationTime
		{
			get
			{
				return this.revocationTime.uiaze();
			}
		}

		public Rebex.Security.Cryptography.Pkcs.RevocationReason RevocationReason
		{
			get
			{
				return this.revocationReason;
			}
		}

		internal OcspRevokedInfo()
		{
		}
		public OcspRevokedInfo(Rebex.Security.Cryptography.Pkcs.RevocationReason revocationReason, DateTime revocationTime)
		{
			this.revocationTime = new Asn1Time(revocationTime, txldd.thyhs);
			this.revocationReason = revocationReason;
			// Passing Unspecified leaves reasonCode null, which drops the reason from the
			// encoding. A decoded value with no reason leaves revocationReason at the enum's
			// default.
			if (revocationReason != Rebex.Security.Cryptography.Pkcs.RevocationReason.Unspecified)
			{
				this.reasonCode = new CcpUChar((int)revocationReason);
			}
		}
		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			// Code 0 is the time. Code 65536 pairs with explicit tag 0 for the reason. Any other
			// code returns null.
			if (p2 == 0)
			{
				this.revocationTime = new Asn1Time();
				return this.revocationTime;
			}
			if (p2 != 65536)
			{
				return null;
			}
			this.reasonCode = new CcpUChar();
			return new ExplicitlyTaggedElement(this.reasonCode, 0);
		}
		void dghzq.puphh()
		{
			if (this.reasonCode != null)
			{
				// An absent value inside reasonCode becomes 0; for example, a reason code of 1
				// becomes RevocationReason value 1.
				this.revocationReason = (Rebex.Security.Cryptography.Pkcs.RevocationReason)this.reasonCode.ilwnf.GetValueOrDefault(0);
			}
		}
		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
		}
		void dghzq.pujiw(DerEncoder p0)
		{
			if (this.reasonCode == null)
			{
				p0.jenbj(new dghzq[]
				{
					this.revocationTime
				});
				return;
			}
			p0.jenbj(new dghzq[]
			{
				this.revocationTime,
				new ExplicitlyTaggedElement(this.reasonCode, 0)
			});
		}
	}
}
