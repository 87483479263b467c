/*
 * Works like the 256-bit variant but gives a 48-byte digest. The output length is passed to oxwed
 * when the state is built, and HashFinal sizes its buffer to match.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace bbttu;

internal class Blake2b384 : KeyedHashAlgorithm
{
    private const int HashSizeInBits = 384;
    private const int HashSizeInBytes = 48;
    private readonly byte[] keyBytes;
    private Blake2bCore.afkgb state;

    public Blake2b384(byte[] key)
    {
        keyBytes = key ?? Blake2bCore.wlonh;
        ResetState();
    }

    public Blake2b384() : this(Blake2bCore.wlonh)
    {
    }

    public override int HashSize => HashSizeInBits;

    protected override void HashCore(byte[] array, int ibStart, int cbSize) => Blake2bCore.lsjug(ref state, qtshy.srmpd(array, ibStart, cbSize));

    protected override byte[] HashFinal()
    {
        byte[] result = new byte[HashSizeInBytes];
        Blake2bCore.ijadv(ref state, (jaimz<byte>)result);
        return result;
    }

    public override void Initialize() => ResetState();

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        state.rkvow();
    }

    private void ResetState()
    {
        // rkvow runs on the previous state before it is replaced, both during construction and on
        // each Initialize call.
        state.rkvow();
        state = Blake2bCore.oxwed((jaimz<byte>)keyBytes, HashSizeInBytes);
    }
}
