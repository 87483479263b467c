/*
 * Holds an RSA public key as a modulus and exponent node pair. The DER decoder reads it through
 * imspx, puphh checks it, and pujiw writes it back in the same order. crczv turns it into
 * RSAParameters that carry only those two values.
 */
namespace bbttu
{
    internal class RsaPublicKeyNode: dghzq
    {
        private bool exponentRead;
        /// <summary>
        /// The field initializers give the decoding constructor empty nodes, and the RSAParameters
        /// constructor replaces both.
        /// </summary>
        private readonly Asn1Integer modulus = new Asn1Integer();
        private readonly Asn1Integer exponent = new Asn1Integer();
        public RsaPublicKeyNode()
        {
        }
        public RsaPublicKeyNode(System.Security.Cryptography.RSAParameters rp)
        {
            modulus = new Asn1Integer(rp.Modulus, false);
            exponent = new Asn1Integer(rp.Exponent, false);
        }
        public System.Security.Cryptography.RSAParameters crczv()
        {
            System.Security.Cryptography.RSAParameters a = default(System.Security.Cryptography.RSAParameters);
            a.Modulus = Asn1Integer.tnnrn(modulus.jzzcc);
            a.Exponent = Asn1Integer.tnnrn(exponent.jzzcc);
            return a;
        }
        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }
        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            if (index == 0)
            {
                return modulus;
            }
            if (index == 1)
            {
                // The flag records that the second element was reached, which puphh requires
                // before it accepts the key.
                exponentRead = true;
                return exponent;
            }
            return null;
        }
        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
        }
        void dghzq.puphh()
        {
            if (exponentRead == false)
            {
                throw new System.Security.Cryptography.CryptographicException("Invalid RsaPublicKey.");
            }
        }
        public void pujiw(DerEncoder writer)
        {
            writer.jenbj(new dghzq[] { modulus, exponent });
        }
    }
}
