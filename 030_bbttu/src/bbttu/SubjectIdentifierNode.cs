/*
 * Picks one of two subject identifier forms and exposes it as a single element for encoding or
 * decoding. Each constructor wraps either an IssuerAndSerialNumber (tag number 0, txldd.jjqjw) or
 * a CcpByteArray (tag number 2, txldd.xwouo) in an ImplicitlyTaggedElement. oshrc returns that
 * wrapper, and tjvck converts whichever form is set into a SubjectIdentifier.
 */
using Rebex.Security.Cryptography.Pkcs;

namespace bbttu
{
    internal class SubjectIdentifierNode
    {
        private IssuerAndSerialNumber issuerAndSerial;
        private CcpByteArray keyIdentifier;
        private dghzq element;

        public SubjectIdentifierNode(IssuerAndSerialNumber issuerAndSerialNumber)
        {
            issuerAndSerial = issuerAndSerialNumber;
            element = new ImplicitlyTaggedElement(issuerAndSerial, 0, txldd.jjqjw);
        }

        public SubjectIdentifierNode(CcpByteArray subjectKeyIdentifier)
        {
            keyIdentifier = subjectKeyIdentifier;
            element = new ImplicitlyTaggedElement(keyIdentifier, 2, txldd.xwouo);
        }

        public SubjectIdentifier tjvck()
        {
            if (issuerAndSerial != null)
            {
                return new SubjectIdentifier(issuerAndSerial);
            }

            if (keyIdentifier != null)
            {
                return new SubjectIdentifier(keyIdentifier);
            }

            return null;
        }

        /// <summary>
        /// Chooses the form for decoding. 65536 builds the tag-0 issuer wrapper and 65538 builds
        /// the tag-2 key-identifier wrapper, each with an empty child. Any other value uses
        /// iweqq.ctbzs and leaves both fields null, so tjvck then returns null.
        /// </summary>
        public SubjectIdentifierNode(int position)
        {
            switch (position)
            {
                default:
                    element = iweqq.ctbzs;
                    break;
                case 65536:
                    issuerAndSerial = new IssuerAndSerialNumber();
                    element = new ImplicitlyTaggedElement(issuerAndSerial, 0, txldd.jjqjw);
                    break;
                case 65538:
                    keyIdentifier = new CcpByteArray();
                    element = new ImplicitlyTaggedElement(keyIdentifier, 2, txldd.xwouo);
                    break;
            }
        }

        public dghzq oshrc()
        {
            return element;
        }
    }
}
