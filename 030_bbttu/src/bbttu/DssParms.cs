/*
 * Maps the DSS parameters SEQUENCE of three integers (P, Q, G) to and from .NET DSAParameters. For
 * decoding, imspx hands the decoder the preallocated integer objects by position, and puphh
 * rejects input that lacks the third element. Encoding writes the same three integers in order.
 * uyqiw wraps decoding and also derives the J value from P and Q.
 */
namespace bbttu
{
    /// <summary>
    /// Represents the X.509 Dss-Parms message.
    /// </summary>
    internal class DssParms : dghzq
    {
        /// <summary>
        /// Set only when the decoder reaches position 2, so it marks that all three integers were
        /// present.
        /// </summary>
        bool hasGenerator;
        readonly Asn1Integer prime = new Asn1Integer();
        readonly Asn1Integer subprime = new Asn1Integer();
        readonly Asn1Integer generator = new Asn1Integer();

        /// <summary>
        /// Initializes a new instance of the <see cref="DssParms"/> class.
        /// </summary>
        internal DssParms()
        {
        }

        /// <summary>
        /// Replaces the preallocated integers with the given ones; hasGenerator stays false, which
        /// only matters to decoding.
        /// </summary>
        internal DssParms(Asn1Integer p, Asn1Integer q, Asn1Integer g)
        {
            this.prime = p;
            this.subprime = q;
            this.generator = g;
        }

        /// <summary>
        /// Returns the .NET DSAParameters structure that is equivalent to the data stored in this X.509 message.
        /// </summary>
        public System.Security.Cryptography.DSAParameters jbjlx()
        {
            // Only P, Q and G are filled here; every other member, including Y and X, keeps its
            // default.
            System.Security.Cryptography.DSAParameters dsaParameters = default(System.Security.Cryptography.DSAParameters);

            // Each integer's stored bytes go through Asn1Integer.tnnrn before being placed in the
            // structure.
            dsaParameters.P = Asn1Integer.tnnrn(this.prime.jzzcc);
            dsaParameters.Q = Asn1Integer.tnnrn(this.subprime.jzzcc);
            dsaParameters.G = Asn1Integer.tnnrn(this.generator.jzzcc);

            return dsaParameters;
        }

        #region DssParms

        void dghzq.uwbbg(txldd tag, bool repeats, int nesting)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, repeats);
        }

        dghzq dghzq.imspx(txldd tag, bool isLast, int pos)
        {
            switch (pos)
            {
                case 0:
                    return this.prime;

                case 1:
                    return this.subprime;

                case 2:
                    this.hasGenerator = true;
                    return this.generator;

                default:
                    return null;
            }
        }

        void dghzq.jadec(byte[] buffer, int start, int length)
        {
        }

        void dghzq.puphh()
        {
            if (this.hasGenerator == false)
            {
                throw new System.Security.Cryptography.CryptographicException("Invalid DssParms.");
            }
        }

        public void pujiw(DerEncoder writer)
        {
            writer.jenbj(
                this.prime,
                this.subprime,
                this.generator);
        }

        #endregion

        /// <summary>
        /// Loads parameters from a buffer.
        /// </summary>
        internal static System.Security.Cryptography.DSAParameters uyqiw(byte[] data)
        {
            DssParms dssParms = new DssParms();

            // Decoding fills the three integers in place, so jbjlx can read them right after.
            DerDecoder.wwyqv(dssParms, data);

            System.Security.Cryptography.DSAParameters m = dssParms.jbjlx();

            hfcvk p = hfcvk.mncns(m.P);
            hfcvk q = hfcvk.mncns(m.Q);

            // J is the integer quotient (P - 1) / Q computed with hfcvk; for example P = 23 and Q
            // = 11 give J = 22 / 11 = 2.
            hfcvk j = (p - (hfcvk)1) / q;

            // udopq(false) turns the quotient back into bytes for the DSAParameters field.
            m.J = j.udopq(false);

            return m;
        }
    }
}
