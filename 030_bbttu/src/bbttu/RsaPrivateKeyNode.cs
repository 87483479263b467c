/*
 * Holds an RSA private key as nine integer nodes plus optional other-prime data, and converts
 * between that form and RSAParameters. A key can start empty, to be filled by the DER decoder
 * through imspx and checked by puphh. It can also be built from RSAParameters or from a pair of
 * readers that carry SSH-style fields. pujiw writes the nodes back in decoding order, and both
 * non-decoding constructors fix version to 0.
 */
using Rebex.Security.Cryptography.Pkcs;
namespace bbttu
{
    internal class RsaPrivateKeyNode: dghzq
    {
        private readonly Asn1Integer version;
        private readonly Asn1Integer modulus;
        private readonly Asn1Integer publicExponent;
        private readonly Asn1Integer privateExponent;
        private readonly Asn1Integer prime1;
        private readonly Asn1Integer prime2;
        private readonly Asn1Integer exponent1;
        private readonly Asn1Integer exponent2;
        private readonly Asn1Integer coefficient;
        /// <summary>
        /// Stays null unless the decoder reaches a tenth element, and its presence alone decides
        /// whether pujiw writes it.
        /// </summary>
        private vkcao otherPrimeInfos;
        /// <summary>
        /// Set only when the ninth element is handed out, so puphh can tell a complete structure
        /// from one that stops early.
        /// </summary>
        private bool coefficientRead;
        public RsaPrivateKeyNode()
        {
            version = new Asn1Integer();
            modulus = new Asn1Integer();
            publicExponent = new Asn1Integer();
            privateExponent = new Asn1Integer();
            prime1 = new Asn1Integer();
            prime2 = new Asn1Integer();
            exponent1 = new Asn1Integer();
            exponent2 = new Asn1Integer();
            coefficient = new Asn1Integer();
        }
        public RsaPrivateKeyNode(System.Security.Cryptography.RSAParameters rp)
        {
            version = new Asn1Integer(0);
            modulus = new Asn1Integer(rp.Modulus, false);
            publicExponent = new Asn1Integer(rp.Exponent, false);
            privateExponent = new Asn1Integer(rp.D, false);
            prime1 = new Asn1Integer(rp.P, false);
            prime2 = new Asn1Integer(rp.Q, false);
            // If either DP or DQ is missing, both are recomputed and any supplied one is
            // discarded. Each comes from uiotj applied to d with p − 1 or q − 1; for example, p =
            // 61 gives pMinusOne = 60.
            if (rp.DP == null || rp.DQ == null)
            {
                hfcvk pMinusOne = hfcvk.mncns(rp.P) - (hfcvk)1;
                hfcvk qMinusOne = hfcvk.mncns(rp.Q) - (hfcvk)1;
                hfcvk d = hfcvk.mncns(rp.D);
                hfcvk dp = d.uiotj(pMinusOne);
                hfcvk dq = d.uiotj(qMinusOne);
                exponent1 = new Asn1Integer(dp.udopq(false), false);
                exponent2 = new Asn1Integer(dq.udopq(false), false);
            }
            else
            {
                exponent1 = new Asn1Integer(rp.DP, false);
                exponent2 = new Asn1Integer(rp.DQ, false);
            }
            coefficient = new Asn1Integer(rp.InverseQ, false);
        }
        internal RsaPrivateKeyNode(System.IO.BinaryReader publicKey, System.IO.BinaryReader privateKey)
        {
            byte[] algorithmName = PrivateKeyInfo.tgwdi(publicKey);
            // The name must be exactly the seven ASCII bytes of ssh-rsa, and the length test runs
            // first, so names of any other length fail before a string is built.
            if (algorithmName.Length != 7 || Rebex.EncodingTools.ASCII.GetString(algorithmName, 0, algorithmName.Length) != "ssh-rsa")
            {
                throw new System.Security.Cryptography.CryptographicException("Invalid RSA private key.");
            }
            // Reads follow stream order: exponent before modulus from the public reader, then d,
            // p, q and inverseQ from the private one. No CRT exponents are read, so they are
            // always derived below.
            byte[] exponent = PrivateKeyInfo.tgwdi(publicKey);
            byte[] mod = PrivateKeyInfo.tgwdi(publicKey);
            byte[] d = PrivateKeyInfo.tgwdi(privateKey);
            byte[] p = PrivateKeyInfo.tgwdi(privateKey);
            byte[] q = PrivateKeyInfo.tgwdi(privateKey);
            byte[] inverseQ = PrivateKeyInfo.tgwdi(privateKey);
            version = new Asn1Integer(0);
            modulus = new Asn1Integer(mod, false);
            publicExponent = new Asn1Integer(exponent, false);
            privateExponent = new Asn1Integer(d, false);
            prime1 = new Asn1Integer(p, false);
            prime2 = new Asn1Integer(q, false);
            coefficient = new Asn1Integer(inverseQ, false);
            hfcvk pMinusOne = hfcvk.mncns(p) - (hfcvk)1;
            hfcvk qMinusOne = hfcvk.mncns(q) - (hfcvk)1;
            hfcvk dValue = hfcvk.mncns(d);
            hfcvk dp = dValue.uiotj(pMinusOne);
            hfcvk dq = dValue.uiotj(qMinusOne);
            exponent1 = new Asn1Integer(dp.udopq(false), false);
            exponent2 = new Asn1Integer(dq.udopq(false), false);
        }
        public System.Security.Cryptography.RSAParameters arlpr()
        {
            // Lengths come from the modulus after tnnrn. D gets spnor with b and b + 1, then b is
            // halved for the five prime-sized fields, so a 256-byte modulus gives 256/257 for D
            // and 128/129 for the rest; an odd length truncates, so 255 gives 127.
            System.Security.Cryptography.RSAParameters a = default(System.Security.Cryptography.RSAParameters);
            a.Modulus = Asn1Integer.tnnrn(modulus.jzzcc);
            int b = a.Modulus.Length;
            a.Exponent = Asn1Integer.tnnrn(publicExponent.jzzcc);
            a.D = Asn1Integer.spnor(privateExponent.jzzcc, b, b + 1);
            b /= 2;
            a.P = Asn1Integer.spnor(prime1.jzzcc, b, b + 1);
            a.Q = Asn1Integer.spnor(prime2.jzzcc, b, b + 1);
            a.DP = Asn1Integer.spnor(exponent1.jzzcc, b, b + 1);
            a.DQ = Asn1Integer.spnor(exponent2.jzzcc, b, b + 1);
            a.InverseQ = Asn1Integer.spnor(coefficient.jzzcc, b, b + 1);
            return a;
        }
        void dghzq.uwbbg(txldd tag, bool constructed, int index)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, constructed);
        }
        dghzq dghzq.imspx(txldd tag, bool constructed, int index)
        {
            // Elements are matched only by position, and the returned node is filled by the
            // decoder; any index past 9 returns null.
            switch (index)
            {
                case 0:
                    return version;
                case 1:
                    return modulus;
                case 2:
                    return publicExponent;
                case 3:
                    return privateExponent;
                case 4:
                    return prime1;
                case 5:
                    return prime2;
                case 6:
                    return exponent1;
                case 7:
                    return exponent2;
                case 8:
                    coefficientRead = true;
                    return coefficient;
                case 9:
                    otherPrimeInfos = new vkcao();
                    return otherPrimeInfos;
                default:
                    return null;
            }
        }
        void dghzq.jadec(byte[] buffer, int offset, int count)
        {
        }
        void dghzq.puphh()
        {
            // Reaching index 8 is the only completeness test, because all nine Asn1Integer nodes
            // exist from construction and missing elements would otherwise go unnoticed.
            if (coefficientRead == false)
            {
                throw new System.Security.Cryptography.CryptographicException("Invalid RsaPrivateKey.");
            }
        }
        public void pujiw(DerEncoder writer)
        {
            // Keys built from RSAParameters or from SSH readers never set otherPrimeInfos, so they
            // always take the nine-element branch.
            if (otherPrimeInfos == null)
            {
                writer.jenbj(new dghzq[] { version, modulus, publicExponent, privateExponent, prime1, prime2, exponent1, exponent2, coefficient });
                return;
            }
            writer.jenbj(new dghzq[] { version, modulus, publicExponent, privateExponent, prime1, prime2, exponent1, exponent2, coefficient, otherPrimeInfos });
        }
    }
}
