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
	internal class CertificateSet : IDerObject
	{
		#region CertificateSet

		/// <summary>
		/// Parsing adds entries straight into this collection and the revocation list collection,
		/// because CreateChild hands both to the tagged children.
		/// </summary>
		CertificateCollection _certificates = new CertificateCollection();
		public bool IsEmpty
		{
			get
			{
				if (_certificates.Count > 0)
					return false;

				// IsEmpty is true only when neither collection holds an entry.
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

		void IDerObject.BeginRead(DerTag tag, bool isConstructed, int tagNumber)
		{
			DerHelper.CheckTag(DerTag.Set, tag, isConstructed);
		}

		IDerObject IDerObject.CreateChild(DerTag tag, bool isConstructed, int tagNumber)
		{
			switch (tagNumber)
			{
				case 0x10000:
					return new TaggedCollection(this._certificates, 0, DerTag.ContextSpecific);

				case 0x10001:
					return new TaggedCollection(this._certificateRevocationLists, 1, DerTag.ContextSpecific);

				default:
					return null;
			}
		}

		void IDerObject.CompleteData(byte[] block, int index, int count)
		{
		}

		void IDerObject.EndRead()
		{
		}

		void IDerObject.Write(DerWriter writer)
		{
			ArrayList list = new ArrayList();

			// An empty collection is left out, so an empty instance writes a SET with no elements.
			// Certificates always come before revocation lists.
			if (this._certificates != null && this._certificates.Count > 0)
				list.Add(new TaggedCollection(this._certificates, 0, DerTag.ContextSpecific));
			if (this._certificateRevocationLists != null && this._certificateRevocationLists.Count > 0)
				list.Add(new TaggedCollection(this._certificateRevocationLists, 1, DerTag.ContextSpecific));

			writer.Write(DerTag.Set, list);
		}
		#endregion
	}
}
