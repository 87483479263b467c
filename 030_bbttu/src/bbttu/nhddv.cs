/*
 * Decodes and encodes a choice among three identifier forms: issuer and serial number, a
 * CcpByteArray key identifier, or an OriginatorPublicKey. It can also turn the decoded form into a
 * SubjectIdentifier. uwbbg picks the form from the position it receives, stores a new child both
 * in the matching field and in current, and then forwards the tag to that child. imspx, jadec,
 * puphh and pujiw all delegate to current, so uwbbg must run before any of them.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class nhddv : dghzq
    {
        private IssuerAndSerialNumber issuerAndSerial;

        private CcpByteArray keyIdentifier;

        private OriginatorPublicKey originatorKey;

        private dghzq current;

        /// <summary>
        /// Checks the fields in a fixed order and returns the first one that is set. After a single
        /// uwbbg call on a fresh instance, at most one of them is non-null.
        /// </summary>
        public SubjectIdentifier turee()
        {
            if (issuerAndSerial != null)
            {
                return new SubjectIdentifier(issuerAndSerial);
            }

            if (keyIdentifier != null)
            {
                return new SubjectIdentifier(keyIdentifier);
            }

            if (originatorKey != null)
            {
                return new SubjectIdentifier(originatorKey);
            }

            return null;
        }

        public nhddv()
        {
        }

        void dghzq.uwbbg(txldd tag, bool constructed, int position)
        {
            DerDecoder.livxh((txldd)(-1), tag, constructed);

            // Position 0 decodes the issuer and serial value directly, while the other two forms
            // go through a ImplicitlyTaggedElement element. Unknown positions fall back to iweqq.ctbzs.
            switch (position)
            {
                default:
                    current = iweqq.ctbzs;
                    break;
                case 0:
                    issuerAndSerial = new IssuerAndSerialNumber();
                    current = issuerAndSerial;
                    break;
                case 65536:
                    keyIdentifier = new CcpByteArray();
                    current = new ImplicitlyTaggedElement(keyIdentifier, 0, txldd.xwouo);
                    break;
                case 65537:
                    originatorKey = new OriginatorPublicKey();
                    current = new ImplicitlyTaggedElement(originatorKey, 1, txldd.jjqjw);
                    break;
            }

            // The chosen child or wrapper runs its own tag check. For position 0,
            // IssuerAndSerialNumber therefore checks the tag directly.
            current.uwbbg(tag, constructed, position);
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            if (current != null)
            {
                return current.imspx(tag, constructed, index);
            }

            return null;
        }

        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
            if (current != null)
            {
                current.jadec(buffer, offset, count);
            }
        }

        void dghzq.puphh()
        {
            if (current != null)
            {
                current.puphh();
            }
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            // Unlike the other members, this does not check current for null. Encoding an instance
            // on which uwbbg never ran throws NullReferenceException.
            current.pujiw(writer);
        }
    }
}
