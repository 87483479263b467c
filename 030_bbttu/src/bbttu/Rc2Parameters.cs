/*
 * Holds a version integer and an IV that the decoder fills as children 0 and 1 and that are
 * written back in that order. The version is turned into an effective key length through a fixed
 * three-entry mapping.
 */
using System.Security.Cryptography;

namespace bbttu
{
    internal class Rc2Parameters : dghzq
    {
        /// <summary>
        /// Both fields are created in the constructor and returned as-is from imspx, so the decoder
        /// fills these same instances instead of replacing them.
        /// </summary>
        private readonly Asn1Integer version;
        private readonly CcpByteArray iv;

        public Rc2Parameters()
        {
            this.version = new Asn1Integer();
            this.iv = new CcpByteArray();
        }

        public int EffectiveKeyBits
        {
            get
            {
                // Only three version values are accepted. For example, 58 yields 128 effective
                // bits and 160 yields 40, while any other value throws.
                switch (version.gyktw())
                {
                    case 120:
                        return 64;
                    case 58:
                        return 128;
                    case 160:
                        return 40;
                    default:
                        throw new CryptographicException("Invalid RC2 key length encountered.");
                }
            }
        }

        public byte[] IV
        {
            get
            {
                return iv.jzzcc;
            }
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
                    return version;
                case 1:
                    return iv;
                default:
                    return null;
            }
        }

        void dghzq.jadec(byte[] data, int offset, int count)
        {
        }

        void dghzq.puphh()
        {
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            // Unlike the other pujiw methods in these files, this one brackets its jenbj call with
            // nwsnd and rmfjf.
            writer.nwsnd();
            writer.jenbj(new dghzq[] { version, iv });
            writer.rmfjf();
        }
    }
}
