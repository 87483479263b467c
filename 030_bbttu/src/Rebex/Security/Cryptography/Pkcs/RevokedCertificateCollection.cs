using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents a collection of revoked certificates (<see cref="RevokedCertificate" />).
	/// </summary>
	public class RevokedCertificateCollection : CryptographicCollection<RevokedCertificate>, dghzq
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RevokedCertificateCollection" /> class.
		/// </summary>
		public RevokedCertificateCollection() : base(txldd.jjqjw)
		{
		}

		/// <summary>
		/// Each child element becomes a new revoked entry, added to the list before it is filled.
		/// Tag and index are ignored.
		/// </summary>
		dghzq dghzq.imspx(txldd tag, bool constructed, int index)
		{
			RevokedCertificate result = new RevokedCertificate();
			oueph.Add(result);
			return result;
		}
	}
}
