/*
 * Reads and writes a structure of six optional fields, each under its own tag number from 0 to 5.
 * While reading, imspx creates a field only when its case arrives, so a field that never shows up
 * stays null. The properties turn a null field into a default: false for the four flags and
 * hfhzh.jghuf for the reasons. pujiw writes back only the fields that are set, in tag order.
 */
namespace bbttu
{
	internal class IssuingDistributionPointData : dghzq
	{
		private DistributionPointName distributionPoint;
		private CcpBoolean onlyContainsUserCerts;
		private CcpBoolean onlyContainsCACerts;
		private Asn1BitString onlySomeReasons;
		private CcpBoolean indirectCrl;
		private CcpBoolean onlyContainsAttributeCerts;

		public DistributionPointName DistributionPoint
		{
			get {
				return this.distributionPoint;
			}
		}

		/// <summary>
		/// A missing flag reads as false and a present one reports what ffbjz returns, so an
		/// encoded false and an absent field look the same to callers.
		/// </summary>
		public bool OnlyContainsUserCertificates
		{
			get {
				CcpBoolean flag = this.onlyContainsUserCerts;
				return flag != null && flag.ffbjz();
			}
		}

		public bool OnlyContainsCACertificates
		{
			get {
				CcpBoolean flag = this.onlyContainsCACerts;
				return flag != null && flag.ffbjz();
			}
		}

		public bool IndirectCrl
		{
			get {
				CcpBoolean flag = this.indirectCrl;
				return flag != null && flag.ffbjz();
			}
		}

		public bool OnlyContainsAttributeCertificates
		{
			get {
				CcpBoolean flag = this.onlyContainsAttributeCerts;
				return flag != null && flag.ffbjz();
			}
		}

		/// <summary>
		/// Without a reasons field the result is hfhzh.jghuf; otherwise the bit string's jmdqx
		/// value is cast to hfhzh.
		/// </summary>
		public hfhzh OnlySomeReasons
		{
			get {
				Asn1BitString reasons = this.onlySomeReasons;
				return reasons != null ? (hfhzh)reasons.jmdqx() : hfhzh.jghuf;
			}
		}

		void dghzq.uwbbg(txldd p0, bool p1, int p2)
		{
			DerDecoder.livxh(txldd.jjqjw, p0, p1);
		}

		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			// Cases 65536 through 65541 each create one field and return it wrapped with tag 0
			// through 5 in that order. For example, case 65539 wraps the reasons bit string with
			// tag 3. Any other value returns null.
			switch(p2) {
				case 65536: {
					this.distributionPoint = new DistributionPointName();
					return new ExplicitlyTaggedElement(this.distributionPoint, 0);
				}
				case 65537: {
					this.onlyContainsUserCerts = new CcpBoolean();
					return new oflnf(this.onlyContainsUserCerts, 1);
				}
				case 65538: {
					this.onlyContainsCACerts = new CcpBoolean();
					return new oflnf(this.onlyContainsCACerts, 2);
				}
				case 65539: {
					this.onlySomeReasons = new Asn1BitString();
					return new ImplicitlyTaggedElement(this.onlySomeReasons, 3, txldd.nucjc);
				}
				case 65540: {
					this.indirectCrl = new CcpBoolean();
					return new oflnf(this.indirectCrl, 4);
				}
				case 65541: {
					this.onlyContainsAttributeCerts = new CcpBoolean();
					return new oflnf(this.onlyContainsAttributeCerts, 5);
				}
			}
			return null;
		}

		void dghzq.puphh()
		{
		}

		void dghzq.jadec(byte[] p0, int p1, int p2)
		{
		}

		void dghzq.pujiw(DerEncoder writer)
		{
			// The fields go inside the SEQUENCE that uwbbg checks for when reading.
			System.IO.MemoryStream content = new System.IO.MemoryStream();
			// The fields are first encoded into their own buffer, so that WriteRaw can write the
			// enclosing element with its complete content at the end.
			DerEncoder p0 = new DerEncoder(content);
			if(this.distributionPoint != null) {
				p0.pltgc(0, this.distributionPoint);
			}
			if(this.onlyContainsUserCerts != null) {
				p0.pltgc(1, this.onlyContainsUserCerts);
			}
			if(this.onlyContainsCACerts != null) {
				p0.pltgc(2, this.onlyContainsCACerts);
			}
			if(this.onlySomeReasons != null) {
				p0.pltgc(3, this.onlySomeReasons);
			}
			if(this.indirectCrl != null) {
				p0.pltgc(4, this.indirectCrl);
			}
			if(this.onlyContainsAttributeCerts != null) {
				p0.pltgc(5, this.onlyContainsAttributeCerts);
			}
			writer.WriteRaw(0x30, content.ToArray());
		}
	}
}
