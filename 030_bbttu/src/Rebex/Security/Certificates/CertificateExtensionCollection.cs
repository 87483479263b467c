namespace Rebex.Security.Certificates
{
	using System;
	using Rebex.Internal;
	using Rebex.Security.Cryptography;

	/// <summary>
	/// Represents a collection of <c>CertificateExtension</c> items.
	/// </summary>
	/// <seealso cref="Rebex.Security.Certificates"/>
	public class CertificateExtensionCollection : CryptographicCollection<CertificateExtension>, bbttu.dghzq
	{
		internal CertificateExtensionCollection() : base(bbttu.txldd.jjqjw)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>CertificateExtensionCollection</c> class from a buffer of DER encoded certificate extension
		///  data.
		/// </summary>
		/// <param name="data">A DER encoded data of some certificate extension collection to initialize this extension collection from.</param>
		public CertificateExtensionCollection(byte[] data) : this()
		{
			// Extensions decoded from the DER data are appended to the collection, which starts
			// empty.
			bbttu.DerDecoder.wwyqv(this, data);
		}

		bbttu.dghzq bbttu.dghzq.imspx(bbttu.txldd ignored, bool ignored2, int ignored3)
		{
			// Appends an empty extension and returns it to be filled in place. The arguments are
			// ignored.
			CertificateExtension ext = new CertificateExtension();
			this.oueph.Add(ext);
			return ext;
		}

		/// <summary>
		/// Gets a <c>CertificateExtension</c> using its OID.
		/// </summary>
		/// <remarks>
		/// This indexer is case-sensitive.
		/// </remarks>
		/// <param name="oid">The Object Identifier (OID) of the certificate extension to get.</param>
		/// <value>Return the certificate extension corresponding to the OID, or <c>null</c> if it is not found in the collection.</value>
		/// <exception cref="ArgumentNullException"><c>oid</c> is a <c>null</c> reference (<c>Nothing</c> in Visual Basic).</exception>
		public CertificateExtension this[string oid]
		{
			get
			{
				if (oid == null)
					throw new ArgumentNullException("oid");

				// The OID text is parsed first, and its Value is then compared by ordinal string
				// equality. This makes the lookup case-sensitive.
				ObjectIdentifier searchedOid = new ObjectIdentifier(oid);

				// If several extensions share the OID, the first one wins.
				foreach (CertificateExtension extension in this)
				{
					if (extension.Oid == searchedOid.Value)
					{
						return extension;
					}
				}

				return null;
			}
		}
	}
}
