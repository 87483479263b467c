/*
 * Holds a digest algorithm identifier and the digest bytes as a two-element DER SEQUENCE. An
 * instance is either built from an OID and a digest and written out by pujiw, or created empty and
 * filled by the decoder. The decoder asks imspx for a child object at each element position, then
 * calls puphh to check that both were found.
 */
namespace bbttu
{
    internal class DigestInfo : dghzq
    {
        private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier digestAlgorithm;
        private CcpByteArray digestValue;

        public DigestInfo()
        {
        }

        public DigestInfo(Rebex.Security.Cryptography.ObjectIdentifier algorithm, byte[] digest)
        {
            // The identifier's parameters come from the okcwh result of a new CcpNull.
            this.digestAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier(algorithm, new CcpNull().okcwh());
            this.digestValue = new CcpByteArray(digest, false);
        }

        /// <summary>
        /// Both getters dereference fields that stay null on an instance made by the parameterless
        /// constructor until decoding fills them.
        /// </summary>
        public Rebex.Security.Cryptography.ObjectIdentifier yihce
        {
            get { return this.digestAlgorithm.Oid; }
        }

        public byte[] dertl
        {
            get { return this.digestValue.jzzcc; }
        }

        #region dghzq implementation

        void dghzq.uwbbg(txldd tag, bool repeats, int nesting)
        {
            DerDecoder.livxh(txldd.jjqjw, tag, repeats);
        }

        dghzq dghzq.imspx(txldd tag, bool isLast, int pos)
        {
            // Position 0 gets a fresh AlgorithmIdentifier and position 1 a fresh CcpByteArray,
            // each kept in a field for the decoder to fill; any later element gets null.
            switch (pos)
            {
                case 0:
                    this.digestAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
                    return this.digestAlgorithm;

                case 1:
                    this.digestValue = new CcpByteArray();
                    return this.digestValue;

                default:
                    return null;
            }
        }

        void dghzq.jadec(byte[] buffer, int start, int length)
        {
        }

        void dghzq.puphh()
        {
            // A SEQUENCE that ended before either element was reached is rejected here.
            if (this.digestAlgorithm == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Digest algorithm not found in DigestInfo.");
            }

            if (this.digestValue == null)
            {
                throw new System.Security.Cryptography.CryptographicException("Digest not found in DigestInfo.");
            }
        }

        /// <summary>
        /// Elements are written in the same order that imspx assigns positions.
        /// </summary>
        public void pujiw(DerEncoder writer)
        {
            writer.jenbj(
                this.digestAlgorithm, 
                this.digestValue);
        }

        #endregion
    }
}
