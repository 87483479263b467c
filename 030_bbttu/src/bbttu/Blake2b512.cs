/*
 * Gives a 64-byte Blake2b digest through KeyedHashAlgorithm. The state field is created from the
 * kept key, fed by HashCore and finished by HashFinal.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace bbttu;

internal class Blake2b512 : KeyedHashAlgorithm
{
    private const int HashSizeInBits = 512;
    private const int HashSizeInBytes = 64;
    private readonly byte[] keyBytes;
    private Blake2bCore.afkgb state;

    public Blake2b512(byte[] key)
    {
        keyBytes = key ?? Blake2bCore.wlonh;
        ResetState();
    }

    public Blake2b512() : this(Blake2bCore.wlonh)
    {
    }

    public override int HashSize => HashSizeInBits;

    /// <summary>
    /// qtshy.srmpd wraps the array with its offset and count, so only cbSize bytes starting at
    /// ibStart reach lsjug.
    /// </summary>
    protected override void HashCore(byte[] array, int ibStart, int cbSize) => Blake2bCore.lsjug(ref state, qtshy.srmpd(array, ibStart, cbSize));

    protected override byte[] HashFinal()
    {
        byte[] result = new byte[HashSizeInBytes];
        // The buffer length matches the 64 passed to oxwed in ResetState.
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
