/*
 * Adapts Blake2bCore to the .NET KeyedHashAlgorithm API with a 32-byte digest. Input slices from
 * the base class reach lsjug through HashCore, and HashFinal has ijadv write the digest into a new
 * buffer. Every reset rebuilds the state from the stored key, so hashing after Initialize stays
 * keyed the same way.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace bbttu;

internal class Blake2b256 : KeyedHashAlgorithm
{
    private const int HashSizeInBits = 256;
    private const int HashSizeInBytes = 32;
    private readonly byte[] keyBytes;
    private Blake2bCore.afkgb state;

    public Blake2b256(byte[] key)
    {
        // A null key falls back to Blake2bCore.wlonh, so ResetState never casts a null array.
        keyBytes = key ?? Blake2bCore.wlonh;
        ResetState();
    }

    public Blake2b256() : this(Blake2bCore.wlonh)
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
        state.rkvow();
        state = Blake2bCore.oxwed((jaimz<byte>)keyBytes, HashSizeInBytes);
    }
}
