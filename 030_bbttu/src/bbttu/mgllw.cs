/*
 * Abstract CngSecretAgreement subclass that implements pchgr: each of its two methods calls sebmc
 * first and then returns the result of the inherited wkpeg or voebj.
 */
namespace bbttu
{
    using System.Security;

    [SecuritySafeCritical]
    internal abstract class mgllw : CngSecretAgreement,
                                             pchgr
    {
        protected mgllw(PublicKeyAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor) { }

        public virtual byte[] jphwn(byte[] p0, xvmkt p1)
        {
            sebmc();
            return wkpeg(p0, p1);
        }

        public virtual bool nffjt(byte[] p0, byte[] p1, xvmkt p2)
        {
            sebmc();
            return voebj(p0, p1, p2);
        }
    }
}
