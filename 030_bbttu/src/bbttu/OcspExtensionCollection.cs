/*
 * Holds OcspExtension items, filled either from an array through Create or one empty extension at
 * a time through imspx during decoding, and looked up by OID string.
 */
using System;
using System.Linq;

namespace bbttu
{
	internal class OcspExtensionCollection : Rebex.Security.Cryptography.CryptographicCollection<OcspExtension>, dghzq
	{
		internal OcspExtensionCollection() :
			base(txldd.jjqjw)
		{
		}
		internal static OcspExtensionCollection Create(params OcspExtension[] p0)
		{
			OcspExtensionCollection  collection = new OcspExtensionCollection();
 			if (p0 != null)
			{
				OcspExtension[] array = p0;
 				for (int i = 0; i < array.Length; i++)
				{
					OcspExtension item = array[i];
					collection.Add(item);
				}
			}
			// dcxwi runs even when p0 is null, in which case the collection stays empty.
			collection.dcxwi();
			return collection;
		}
		dghzq dghzq.imspx(txldd p0, bool p1, int p2)
		{
			OcspExtension  extension = new OcspExtension();
			this.oueph.Add(extension);
			return extension;
		}

		public OcspExtension this[string oid]
		{
			get
			{
				if (oid == null)
				{
					throw new ArgumentNullException("oid");
				}
				// Returns the first extension whose Oid equals the string exactly, or null if none
				// does; duplicate OIDs are not rejected.
				return Enumerable.FirstOrDefault<OcspExtension>(this.oueph, extension => extension.Oid == oid);
			}
		}
	}
}
