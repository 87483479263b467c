/*
 * Adds two byte-array operations taking a ulokb, each calling sebmc before it delegates to an
 * inherited helper, and supplies its own rules for which xvmkt and ulokb values are accepted.
 */
namespace bbttu {
    using System.Security;
    using System.Security.Cryptography;
    [SecuritySafeCritical]
    internal class ijyhr : mgllw, vxdnj {

        public ijyhr(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

        public virtual byte[] swavc(byte[] p0, ulokb p1) {
            sebmc();
            return ggfkt(p0, p1);
        }

        /// <summary>
        /// For alqvw, pxzts must equal zqzhz and must not be MD5SHA1; dlnts only rejects MD5SHA1,
        /// and any other eswht value returns false.
        /// </summary>
        public override bool phczx(xvmkt p0) {
            switch (p0.eswht) {
                case qmnhn.alqvw: {
                    if (p0.pxzts != p0.zqzhz) {
                        return false;
                    }
                    return !(p0.pxzts == Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1);
                }
                case qmnhn.dlnts: {
                    return !(p0.pxzts == Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1);
                }
            }
            return false;
        }

        public virtual byte[] nluyr(byte[] p0, ulokb p1) {
            sebmc();
            return ozkzn(p0, p1);
        }

        /// <summary>
        /// True only when fsfnw equals ghnai.
        /// </summary>
        public override bool tfwaj(ulokb p0) {
            return (p0.fsfnw == p0.ghnai);
        }
    }
}
