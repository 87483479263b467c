/*
 * Declares two checks and two byte-array operations over xvmkt or ulokb values.
 */
namespace bbttu {
    public interface yfjga {
        bool phczx(xvmkt p0);
        bool tfwaj(ulokb p0);
        byte[] nluyr(byte[] p0, ulokb p1);
        byte[] swavc(byte[] p0, ulokb p1);
    }
}
