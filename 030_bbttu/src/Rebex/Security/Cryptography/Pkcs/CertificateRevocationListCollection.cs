using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	///		Represents the collection of <see cref="CertificateRevocationList"/>.
	/// </summary>
	public class CertificateRevocationListCollection : CryptographicCollection<CertificateRevocationList>, dghzq
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="CertificateRevocationListCollection"/> class.
		/// </summary>
		internal CertificateRevocationListCollection() : base(txldd.rbsae)
		{
		}

		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			// Each call appends a new empty list and returns it, so the collection grows by one
			// list per element.
			CertificateRevocationList list = new CertificateRevocationList();
			this.oueph.Add(list);
			return list;
		}

		internal CertificateRevocationListCollection CreateCopy()
		{
			CertificateRevocationListCollection copy = new CertificateRevocationListCollection();
			foreach(CertificateRevocationList list in this) {
				copy.Add(list);
			}
			return copy;
		}

		void dghzq.puphh()
		{
			// The lists are processed in index order. If one throws, the lists after it are not
			// processed.
			for(int i = 0; i < this.Count; ++i) {
				this[i].tjfsp();
			}
		}
	}
}
