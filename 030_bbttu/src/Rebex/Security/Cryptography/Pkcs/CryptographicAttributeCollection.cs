using System;
using System.Diagnostics.CodeAnalysis;
using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// A collection of Cryptographic Message Syntax (CMS) attributes.
    /// </summary>
    public class CryptographicAttributeCollection : CryptographicCollection<CryptographicAttributeNode>, dghzq
    {
        internal CryptographicAttributeCollection() : base(txldd.rbsae)
        {
        }

        /// <summary>
        /// Each attribute element parsed adds a new node to the end of the list, so list order
        /// follows encoding order.
        /// </summary>
        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            CryptographicAttributeNode newAttribute = new CryptographicAttributeNode();

            oueph.Add(newAttribute);
            return newAttribute;
        }

        /// <summary>
        /// Gets or sets the attribute at the specified index position in the collection.
        /// </summary>
        public new CryptographicAttributeNode this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Gets the first attribute with the specified object identifier (OID) in the collection.
        /// </summary>
        /// <remarks>
        /// <note type="warning">
        /// This indexer returns the first matching attribute, or null if there is none.
        /// </note>
        /// </remarks>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "The object is serialized - kept for backward compatibility reasons")]
        public CryptographicAttributeNode this[string oid]
        {
            get
            {
                if (oid == null)
                    throw new ArgumentNullException(nameof(oid));

                // Matching uses exact, case-sensitive string equality on the dotted OID value.
                // Only the first match is returned, even if later attributes share the OID.
                foreach (CryptographicAttributeNode attribute in this)
                    if (attribute.Oid.Value == oid)
                        return attribute;
                return null;
            }
        }

        /// <summary>
        /// A null OID throws rather than matching nothing. When nothing matches, the collection is
        /// left unchanged.
        /// </summary>
        internal void RemoveByOid(string oid)
        {
            if (oid == null)
                throw new ArgumentNullException(nameof(oid));

            // This removes every attribute with the OID, not just the first. After RemoveAt the
            // next item shifts into slot i, so i is stepped back to check that slot again.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Oid.Value == oid)
                {
                    RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
