/*
 * Holds a key identifier that is either supplied as bytes or filled in by the DER decoder, and
 * writes it back out as an implicitly tagged element. During parsing, only the child at index
 * 65536 is kept, as a CcpByteArray wrapped with tag number 0 and xwouo. Any other index gets null.
 */
using System.Diagnostics.CodeAnalysis;

namespace bbttu
{
    internal class AuthorityKeyIdentifier : dghzq
    {
        CcpByteArray keyId;

        public AuthorityKeyIdentifier(byte[] ski)
        {
            keyId = new CcpByteArray(ski);
        }

        public byte[] KeyIdentifier
        {
            get
            {
                // This is null when the object was parsed without a child at index 65536, because
                // keyId is then never assigned.
                return keyId?.jzzcc;
            }
        }

        internal AuthorityKeyIdentifier()
        {
        }

        [SuppressMessage("Maintainability", "RECS0154:Parameter is never used", Justification = "ASN.1 parser specifics")]
        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            if (index == 65536)
            {
                keyId = new CcpByteArray();
                return new ImplicitlyTaggedElement(keyId, 0, txldd.xwouo);
            }
            return null;
        }

        void dghzq.jadec(byte[] data, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            // The write uses the same ImplicitlyTaggedElement wrapper, 0 and xwouo tag as the parse in imspx, so
            // written data parses back the same way.
            writer.jenbj(new dghzq[] { new ImplicitlyTaggedElement(keyId, 0, txldd.xwouo) });
        }
    }
}
