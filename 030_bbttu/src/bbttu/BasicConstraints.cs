/*
 * Reads and writes two values, a certificate-authority flag at child index 0 and a path length at
 * index 1. Both are exposed with defaults for when they are absent.
 */
namespace bbttu
{
    internal class BasicConstraints : dghzq
    {
        CcpBoolean certificateAuthority;
        Asn1Integer pathLength;

        public bool IsCertificateAuthority
        {
            get
            {
                // This is false both when the flag was never parsed and when it decodes as false.
                return certificateAuthority?.ffbjz() == true;
            }
        }

        public int PathLengthConstraint
        {
            get
            {
                // A missing path length is reported as int.MaxValue, so a check such as depth <=
                // PathLengthConstraint passes for every int depth when it is absent.
                return pathLength == null ? int.MaxValue : pathLength.gyktw();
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
                    return certificateAuthority = new CcpBoolean();
                case 1:
                    return pathLength = new Asn1Integer();
                default:
                    return null;
            }
        }

        void dghzq.puphh()
        {
        }

        void dghzq.jadec(byte[] data, int offset, int count)
        {
        }

        void dghzq.pujiw(DerEncoder writer)
        {
            writer.jenbj(new dghzq[] { certificateAuthority, pathLength });
        }
    }
}
