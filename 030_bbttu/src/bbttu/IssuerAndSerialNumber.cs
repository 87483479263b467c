/*
 * Holds an issuer distinguished name and a serial number as a two-child structure that DerDecoder
 * fills and DerEncoder writes back. During decoding, uwbbg checks the element's own tag against
 * txldd.jjqjw. imspx then creates a fresh child for index 0 (the name) and index 1 (the integer).
 * puphh throws afterwards if either child never arrived. Encoding writes the same two children in
 * the same order.
 */
using System.Security.Cryptography;
using Rebex.Security.Certificates;

namespace bbttu
{
    internal class IssuerAndSerialNumber : dghzq
    {
        private dtqkm issuerName;

        private Asn1Integer serial;

        public IssuerAndSerialNumber()
        {
        }

        public IssuerAndSerialNumber(DistinguishedName dn, byte[] serialNumber)
        {
            issuerName = new dtqkm(dn);
            serial = new Asn1Integer(serialNumber);
        }

        /// <summary>
        /// Reads through the child object. On an instance made by the parameterless constructor and
        /// never decoded, issuerName is null and this throws NullReferenceException.
        /// </summary>
        public DistinguishedName yguqv => issuerName.oisil;

        public byte[] torry => serial.jzzcc;

        void dghzq.uwbbg(txldd tag, bool constructed, int position)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    issuerName = new dtqkm();
                    return issuerName;
                case 1:
                    serial = new Asn1Integer();
                    return serial;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Raw content bytes are ignored here, because all of the data arrives through the two
        /// children.
        /// </summary>
        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
            if (issuerName == null)
            {
                throw new CryptographicException("Subject identifier does not contain an issuer.");
            }

            if (serial == null)
            {
                throw new CryptographicException("Subject identifier does not contain a serial number.");
            }
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            writer.mdejv(txldd.jjqjw, new dghzq[2] { issuerName, serial });
        }
    }
}
