/*
 * Pairs a start and end time as two Asn1Time values. They are built from DateTime values when a
 * certificate is created, or read as children 0 and 1 when one is decoded. After decoding, puphh
 * requires both to be present, so the NotBefore and NotAfter getters find them set.
 */
using System;
using System.Security.Cryptography;

namespace bbttu
{
    internal class Validity : dghzq
    {
        Asn1Time notBefore;
        Asn1Time notAfter;

        /// <summary>
        /// Used on the decoding path, where both fields stay null until imspx fills them.
        /// </summary>
        internal Validity()
        {
        }

        internal Validity(DateTime effectiveDate, DateTime expirationDate)
        {
            notBefore = new Asn1Time(effectiveDate);
            notAfter = new Asn1Time(expirationDate);
        }

        public DateTime NotBefore
        {
            // Each access converts the stored Asn1Time with uiaze rather than caching a DateTime.
            get { return notBefore.uiaze(); }
        }

        public DateTime NotAfter
        {
            get { return notAfter.uiaze(); }
        }

        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }

        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            switch (index)
            {
                case 0:
                    return notBefore = new Asn1Time();
                case 1:
                    return notAfter = new Asn1Time();
            }
            return null;
        }

        void dghzq.jadec(byte[] data, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
            // These checks run after the children are read, so a validity element missing either
            // time fails here with a specific message.
            if (notBefore == null)
                throw new CryptographicException("Effective date not found in certificate.");

            if (notAfter == null)
                throw new CryptographicException("Expiration date not found in certificate.");
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            writer.jenbj(new dghzq[] { notBefore, notAfter });
        }
    }
}
