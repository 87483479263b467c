/*
 * Holds the certificates and certificate revocation lists of a CMS structure and encodes or
 * decodes them through the bbttu.dghzq members. While decoding, imspx routes each tagged child
 * into one of the two collections. While encoding, pujiw writes only the collections that have
 * entries. Both collections start empty and are exposed directly, so callers fill them in place.
 */
using System.Collections;

using Rebex;
using Rebex.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Certificates and certificate revocation lists encoded as a DER SET.
	/// </summary>
	internal class CertificateSet : bbttu.dghzq
	{
		#region CertificateSet

		CertificateCollection _certificates = new CertificateCollection();
		/// <summary>
		/// IsEmpty is true only when neither collection holds any entry.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (_certificates.Count > 0)
					return false;

				if (_certificateRevocationLists != null && _certificateRevocationLists.Count > 0)
					return false;

				return true;
			}
		}

		CertificateRevocationListCollection _certificateRevocationLists = new CertificateRevocationListCollection();

		public CertificateCollection Certificates
		{
			get { return this._certificates; }
		}

		public CertificateRevocationListCollection CertificateRevocationLists
		{
			get { return this._certificateRevocationLists; }
		}

		void bbttu.dghzq.uwbbg(bbttu.txldd tag, bool isConstructed, int tagNumber)
		{
			// The received tag is passed to DerDecoder.livxh together with rbsae.
			bbttu.DerDecoder.livxh(bbttu.txldd.rbsae, tag, isConstructed);
		}

		bbttu.dghzq bbttu.dghzq.imspx(bbttu.txldd tag, bool isConstructed, int tagNumber)
		{
			// Tag number 0x10000 maps to the certificates under tag 0, 0x10001 maps to the CRLs
			// under tag 1, and any other number yields null.
			switch (tagNumber)
			{
				case 0x10000:
					return new bbttu.ImplicitlyTaggedElement(this._certificates, 0, bbttu.txldd.jjqjw);

				case 0x10001:
					return new bbttu.ImplicitlyTaggedElement(this._certificateRevocationLists, 1, bbttu.txldd.rbsae);

				default:
					return null;
			}
		}

		/// <summary>
		/// jadec and puphh do nothing, since the set keeps no data beyond the two collections
		/// filled through imspx.
		/// </summary>
		void bbttu.dghzq.jadec(byte[] block, int index, int count)
		{
		}

		void bbttu.dghzq.puphh()
		{
		}

		void bbttu.dghzq.pujiw(bbttu.DerEncoder writer)
		{
			ArrayList list = new ArrayList();

			// Empty collections are left out, so an empty set is written with no children.
			if (this._certificates != null && this._certificates.Count > 0)
				list.Add(new bbttu.ImplicitlyTaggedElement(this._certificates, 0, bbttu.txldd.jjqjw));
			if (this._certificateRevocationLists != null && this._certificateRevocationLists.Count > 0)
				list.Add(new bbttu.ImplicitlyTaggedElement(this._certificateRevocationLists, 1, bbttu.txldd.rbsae));

			writer.mdejv(bbttu.txldd.rbsae, list);
		}
		#endregion
	}
}
