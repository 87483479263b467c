/*
 * A list of Asn1ObjectIdentifier items using base tag jjqjw, where each element passed to imspx
 * becomes a new appended item. The public indexer reads and accepts plain ObjectIdentifier values
 * instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Rebex.Security.Cryptography;

namespace bbttu
{
    internal class ObjectIdentifierCollection : CryptographicCollection<Asn1ObjectIdentifier>, dghzq
    {
        internal ObjectIdentifierCollection() : base(txldd.jjqjw)
        {
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            Asn1ObjectIdentifier oid = new Asn1ObjectIdentifier();

            oueph.Add(oid);
            return oid;
        }

        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Existing serializable public API")]
        public new ObjectIdentifier this[int index]
        {
            get
            {
                // The stored Asn1ObjectIdentifier is unwrapped through xegrf on every read.
                return base[index].xegrf;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // Setting replaces the stored item with a new Asn1ObjectIdentifier wrapping the
                // value, rather than changing the old one.
                base[index] = new Asn1ObjectIdentifier(value);
            }
        }
    }
}
