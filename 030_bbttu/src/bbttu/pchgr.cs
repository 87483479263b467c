/*
 * Declares two operations over byte arrays and an xvmkt value.
 */
namespace bbttu {
    public interface pchgr {
        bool nffjt(byte[] p0, byte[] p1, xvmkt p2);
        byte[] jphwn(byte[] p0, xvmkt p1);
    }
}
