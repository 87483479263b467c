using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Loads the strings stored in the embedded string resource.
/// </summary>
internal static class StringLoader
{
    // Strings cache
    private static readonly Dictionary<int, string> Cache = new Dictionary<int, string>(27);

    // Helper stream
    private static BinaryReader _includedFile;

    // Fixed literal key
    private static byte[] _literalsKey;

    // Literal key length
    private static short _literalsLen;

    // Integrity state
    private static int _state;

    // Public key token of the assembly
    private static byte[] _tokenKey;

    // String decryption key
    private static int _key;

    /// <summary>
    /// Returns the string stored under id, reading and caching it on first use. All work runs under
    /// the Cache lock, so two callers never move the shared reader position at once. NoInlining
    /// keeps this and the LicenseKey methods as their own stack frames, which the frame checks
    /// count on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string LoadString(int id)
    {
        string results;
        int key;
        byte[] lenBuff;
        int toffset;
        lock (Cache)
        {
            // The loop repeats only when an entry redirects to another id (toffset == -2).
            // Otherwise it breaks with the reader positioned at the entry's payload.
            while (true)
            {
                if (Cache.TryGetValue(id, out results))
                {
                    return results;
                }

                // Setup runs whenever no reader is open. That includes after the reader was closed
                // once the cache filled.
                if (_includedFile == null)
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    Assembly callingAssembly = Assembly.GetCallingAssembly();
                    // _state is built from fixed steps and from the caller-frame checks below.
                    // Later lines compare it and len with exact values, so changing any of these
                    // steps changes which branches run.
                    _state = 1610370;
                    Stream curStm = executingAssembly.GetManifestResourceStream("\u2006\u2005\u2007\u200A\u2004\u2004\u2000\u2001\u2001\u2000\u2008\u200A");
                    // The encoded resource is not in the build: the id stands for its string.
                    if (curStm == null) return id.ToString();
                    int frame = 1;
                    StackTrace trace = new StackTrace(frame, false);
                    _state ^= 6470 | frame;
                    frame--;
                    StackFrame methodFrame = trace.GetFrame(frame);
                    MethodBase thisMethod = methodFrame == null ? null : methodFrame.GetMethod();
                    _state ^= frame + 128;

                    Type reflectedType = thisMethod == null ? null : thisMethod.DeclaringType;
                    if (methodFrame == null) _state ^= 219315;

                    bool badRx = reflectedType == typeof(RuntimeMethodHandle);
                    _state ^= 160;
                    if (badRx == false)
                    {
                        badRx = reflectedType == null;
                        if (badRx) _state ^= 219283;
                    }
                    if (badRx == (trace != null)) _state ^= 32;
                    _state ^= 6502 | (frame + 1);

                    _includedFile = new BinaryReader(curStm);
                    // A decoded header of zero means a key length follows, either fixed or -1 for
                    // a length per entry. A non-zero header is the length of one shared key that
                    // follows.
                    short header = (short)(_includedFile.ReadInt16() ^ -11629);
                    if (header == 0)
                    {
                        _literalsLen = (short)(_includedFile.ReadInt16() ^ 14849);
                    }
                    else
                    {
                        _literalsKey = _includedFile.ReadBytes(header);
                    }

                    callingAssembly = executingAssembly;
                    AssemblyName evidence;
                    try
                    {
                        evidence = callingAssembly.GetName();
                    }
                    catch
                    {
                        evidence = new AssemblyName(callingAssembly.FullName);
                    }
                    // An empty token is stored as null, the same as no token.
                    _tokenKey = evidence.GetPublicKeyToken();
                    if (_tokenKey != null && _tokenKey.Length == 0) _tokenKey = null;

                    // The key depends on LicenseKey.ComputeKey and therefore on the assembly
                    // identity. The cast at 171 keeps only the low 32 bits of that 64-bit value.
                    key = -1369502702;
                    long refId = LicenseKey.ComputeKey();
                    key ^= (int)(uint)refId;
                    key ^= 705775924;
                    _key = key;

                    _state = _state & 268435314 ^ 6788;
                }
                else key = _key;

                // Each entry's stream offset is derived from id and key. A different key gives a
                // different position, so the reads that follow land on unrelated bytes.
                int xlen = id ^ -1096589891 ^ key;

                _includedFile.BaseStream.Position = xlen;

                if (_literalsKey != null) lenBuff = _literalsKey;
                else
                {
                    short bLen;
                    if (_literalsLen == -1) bLen = (short)(_includedFile.ReadInt16() ^ -7471 ^ xlen);
                    else bLen = _literalsLen;
                    if (bLen == 0) lenBuff = null;
                    else
                    {
                        lenBuff = _includedFile.ReadBytes(bLen);
                        // Per-entry key bytes are unmasked with _key, cycling through its four
                        // bytes. For example, index 5 uses (_key >> 8).
                        for (int ij = 0; ij != lenBuff.Length; ij++) lenBuff[ij] ^= (byte)(_key >> ((ij & 3) << 3));
                    }
                }

                toffset = _includedFile.ReadInt32() ^ xlen ^ -1521970654 ^ key;
                // -2 marks a redirect. The next four bytes give a new id (xl[1] highest, then
                // xl[3], xl[0], xl[2]), which is looked up on the next pass, from the cache first.
                if (toffset != -2) break;

                byte[] xl = _includedFile.ReadBytes(4);
                id = -1521970654 ^ key;
                id = (xl[2] | xl[3] << 16 | xl[0] << 8 | xl[1] << 24) ^ -id;
            }

            // The top three bits of the length word are flags: bit 31 one byte per char, bit 30
            // compressed, bit 29 do not cache. The low 29 bits are the byte count, so 0x40000010
            // means 16 compressed bytes.
            bool bb = (toffset & int.MinValue) != 0;
            bool bBuf = (toffset & 0x40000000) != 0;
            bool raw = (toffset & 0x20000000) != 0;
            toffset &= 0x20000000 - 1;
            // Unscramble reads lenBuff[0] to lenBuff[2], so a key of at least three bytes must be
            // in place here.
            byte[] buff = ByteScrambler.Unscramble(lenBuff, _includedFile.ReadBytes(toffset));
            // The token mask uses _tokenKey[i & 7], which assumes an eight-byte token. Each byte
            // is rotated left by 3, so 0x81 becomes 0x0C.
            if ((_tokenKey != null) != (_state != 1607814))
            {
                for (int i = 0; i < toffset; i++)
                {
                    byte tbxzz = _tokenKey[i & 7];
                    tbxzz = (byte)(tbxzz << 3 | tbxzz >> 5);
                    buff[i] = (byte)(buff[i] ^ tbxzz);
                }
            }

            int len = _state - 12;
            byte[] rBuffer;
            int rLen;
            if (bBuf == false)
            {
                rBuffer = buff;
                rLen = toffset;
            }
            else
            {
                // A compressed payload starts with its expanded length, stored as buff[1] highest,
                // then buff[0], buff[3], buff[2]. For example, bytes {0x20, 0, 0x01, 0x01} give
                // 0x00200101.
                rLen = buff[2] | buff[0] << 16 | buff[3] << 8 | buff[1] << 24;
                rBuffer = new byte[rLen];
                DecompressImpl(buff, 4, rBuffer);
            }

            if (bb && len == 1607802)
            {
                char[] c = new char[rLen];
                for (int i = 0; i < rLen; i++)
                {
                    c[i] = (char)rBuffer[i];
                }
                results = new string(c);
            }
            else
                results = Encoding.Unicode.GetString(rBuffer, 0, rBuffer.Length);

            // Since + binds tighter than <<, this is (len + 127 + (len & 3)) << 5.
            len += 127 + (len & 3) << 5;
            if (len != 1611930) results = (id + toffset ^ 936568 ^ len & 1293).ToString("X");
            // Entries flagged raw are returned without interning or caching, so they are decoded
            // again on every call.
            if (raw == false)
            {
                results = string.Intern(results);
                Cache.Add(id, results);
                // Once 27 strings are cached, the number the dictionary was sized for, the reader
                // and key material are released. A later miss reopens the stream at 118.
                if (Cache.Count == 27)
                {
                    _includedFile.Close();
                    _includedFile = null;
                    _tokenKey = null;
                    _literalsKey = null;
                }
            }
            return results;
        }
    }

    /// <summary>
    /// Expands back-references in place. Each control byte covers the next eight items, lowest bit
    /// first. A set bit means a two-byte reference: the top 6 bits are length minus 3 and the low
    /// 10 bits are the distance. So 0x0C 0x05 copies 6 bytes from 5 back, and overlapping copies
    /// repeat bytes.
    /// </summary>
    private static void DecompressImpl(byte[] input, int inputOffset, byte[] output)
    {
        int outputOffset = 0, ctrl = 0, bit = 1 << 7, outputLength = output.Length;
        while (outputOffset < outputLength)
        {
            // bit starts at 128, so the first shift reaches 256 and loads a control byte before
            // any item is read.
            if ((bit = bit << 1) == 256)
            {
                bit = 1;
                ctrl = input[inputOffset++];
            }
            if ((ctrl & bit) != 0)
            {
                int len = (input[inputOffset] >> 2) + 3;
                int distance = (input[inputOffset] << 8 | input[inputOffset + 1]) & 1023;
                inputOffset += 2;
                int @ref = outputOffset - distance;
                // A reference before the start of output ends decoding, and the remaining output
                // stays zero.
                if (@ref < 0) return;

                while (--len >= 0 && outputOffset < outputLength)
                {
                    output[outputOffset++] = output[@ref++];
                }
            }
            else output[outputOffset++] = input[inputOffset++];
        }
    }
}

/// <summary>
/// Computes the key used to read the string resource.
/// </summary>
internal static class LicenseKey
{
    /// <summary>
    /// The constructor encrypts 0. While the caller checks pass, Decrypt therefore yields zero
    /// until ComputeKey stores its result.
    /// </summary>
    private static TeaCipher _cipher = new TeaCipher();

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeKey()
    {
        // Callers from another assembly, or callers that fail the frame check, get a fixed value
        // instead of the key.
        if (Assembly.GetCallingAssembly() != typeof(LicenseKey).Assembly || !CheckWithINTEGRITY())
        {
            return 5038234971328056794;
        }
        long results;
        lock (_cipher)
        {
            results = _cipher.Decrypt();
            // Zero means the key is not computed yet. A computed key of exactly zero would be
            // recomputed on every call.
            if (results == 0)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                List<byte> list = new List<byte>();

                AssemblyName evidence;
                try
                {
                    evidence = executingAssembly.GetName();
                }
                catch
                {
                    evidence = new AssemblyName(executingAssembly.FullName);
                }
                // The hash input is the token bytes (if any), the UTF-16 assembly name, then the
                // two ints interleaved byte by byte. Renaming, re-signing or changing the
                // LicenseKey metadata token therefore changes the key and every string offset.
                byte[] tok = evidence.GetPublicKeyToken();
                if (tok != null && tok.Length == 0) tok = null;
                if (tok != null) list.AddRange(tok);
                list.AddRange(Encoding.Unicode.GetBytes(evidence.Name));
                int hash = Typeof(typeof(LicenseKey));
                int hash2 = SeedC.DeriveValue();
                list.Add((byte)(hash >> 24));
                list.Add((byte)(hash2 >> 16));
                list.Add((byte)(hash >> 8));
                list.Add((byte)hash2);
                list.Add((byte)(hash >> 16));
                list.Add((byte)(hash2 >> 8));
                list.Add((byte)hash);
                list.Add((byte)(hash2 >> 24));
                int c = list.Count;
                ulong hash3 = 0;
                for (int i = 0; i != c; i++)
                {
                    // The arithmetic wraps modulo 2^64. Each input byte is zeroed after it is
                    // mixed in.
                    hash3 += list[i];
                    hash3 += hash3 << 20;
                    hash3 ^= hash3 >> 12;
                    list[i] = 0;
                }
                hash3 += hash3 << 6;
                hash3 ^= hash3 >> 22;
                hash3 += hash3 << 30;
                results = (long)hash3;
                results ^= -1558686773980368699;
                _cipher.Encrypt(results);
            }
        }
        return results;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool CheckWithINTEGRITY()
    {
        if (!CheckWithCLASSINTEGRITY()) return false;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool CheckWithCLASSINTEGRITY()
    {
        // Frame 3 is the caller of the guarded method: 0 is this method, 1 is CheckWithINTEGRITY,
        // 2 is the guarded method. That caller must be declared in this assembly, and the
        // NoInlining attributes keep the count right.
        StackTrace trace = new StackTrace();
        StackFrame methodFrame = trace.GetFrame(3);
        MethodBase thisMethod = methodFrame == null ? null : methodFrame.GetMethod();

        Type reflectedType = thisMethod == null ? null : thisMethod.DeclaringType;
        if (reflectedType == typeof(RuntimeMethodHandle)) return false;
        if (reflectedType == null) return false;
        if (reflectedType.Assembly != typeof(LicenseKey).Assembly) return false;

        return true;
    }

    /// <summary>
    /// A metadata token follows the type's row in the metadata tables, so adding or reordering
    /// types can change it and the derived key.
    /// </summary>
    private static int Typeof(Type type)
    {
        return type.MetadataToken;
    }

    /// <summary>
    /// ComputeKey calls only SeedC. The chain runs SeedC → SeedD → SeedB → SeedF/SeedA → SeedE, and
    /// SeedE uses tokens only. A call back up this chain would recurse without end.
    /// </summary>
    private sealed class SeedA
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedA).Assembly || !CheckWithINTEGRITY())
            {
                return -82806859;
            }
            return MixFunctions.XorMix(Typeof(typeof(SeedF)), Typeof(typeof(SeedE)) ^ MixFunctions.SubtractMix(Typeof(typeof(SeedA)), MixFunctions.MixBits(Typeof(typeof(SeedD)), SeedE.DeriveValue())));
        }
    }

    private sealed class SeedB
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedB).Assembly || !CheckWithINTEGRITY())
            {
                return -56237163;
            }
            return MixFunctions.SubtractMix(MixFunctions.SubtractMix(SeedF.DeriveValue(), MixFunctions.XorMix(Typeof(typeof(SeedB)), SeedA.DeriveValue())), Typeof(typeof(SeedD)));
        }
    }

    /// <summary>
    /// All of these wrap on overflow, because the project uses the default unchecked arithmetic.
    /// </summary>
    private static class MixFunctions
    {
        internal static int XorMix(int x, int y)
        {
            return x ^ (y - 713242917);
        }

        internal static int SubtractMix(int x, int y)
        {
            return (x + 226505469) ^ (y + 163943972);
        }

        internal static int MixBits(int x, int y)
        {
            return x ^ ((y - 1574251208) ^ (x - y));
        }
    }

    private sealed class SeedC
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedC).Assembly || !CheckWithINTEGRITY())
            {
                return -1509110933;
            }
            return MixFunctions.MixBits(MixFunctions.SubtractMix(Typeof(typeof(SeedA)), MixFunctions.MixBits(Typeof(typeof(SeedC)), Typeof(typeof(SeedB)))), SeedD.DeriveValue());
        }
    }

    private sealed class SeedD
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedD).Assembly || !CheckWithINTEGRITY())
            {
                return 1106695601;
            }
            return MixFunctions.XorMix(Typeof(typeof(SeedD)), MixFunctions.MixBits(MixFunctions.SubtractMix(Typeof(typeof(SeedB)), Typeof(typeof(SeedC))), MixFunctions.MixBits(Typeof(typeof(SeedF)) ^ 1615152950, SeedB.DeriveValue())));
        }
    }

    private sealed class TeaCipher
    {
        private int _low;
        private int _high;

        internal TeaCipher()
        {
            Encrypt(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long Decrypt()
        {
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                return 2918384;
            }
            if (!CheckWithINTEGRITY())
            {
                return 2918384;
            }
            int[] key = { 0, 0, 0, 0 };
            int N = _low;
            int sum = _high;
            int delta = -1640531527;
            int k = -957401312;
            // Decrypt runs the 32 rounds of Encrypt in reverse. k starts at 32 × delta wrapped to
            // 32 bits, which is -957401312, and steps back by delta each round.
            for (int i = 0; i != 32; i++)
            {
                sum -= (N << 4 ^ N >> 5) + N ^ k + key[k >> 11 & 3];
                k -= delta;
                N -= (sum << 4 ^ sum >> 5) + sum ^ k + key[k & 3];
            }
            for (int i = 0; i != 4; i++) key[i] = 0;
            ulong mhash = (ulong)sum << 32;
            mhash |= (uint)N;
            return (long)mhash;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encrypt(long parm)
        {
            if (Assembly.GetCallingAssembly() != typeof(TeaCipher).Assembly)
            {
                return;
            }
            if (!CheckWithINTEGRITY())
            {
                return;
            }
            int[] key = { 0, 0, 0, 0 };
            int delta = -1640531527;
            int N = (int)parm;
            int sum = (int)(parm >> 32);
            int k = 0;

            for (int i = 0; i != 32; i++)
            {
                N += (sum << 4 ^ sum >> 5) + sum ^ k + key[k & 3];
                k += delta;
                sum += (N << 4 ^ N >> 5) + N ^ k + key[k >> 11 & 3];
            }
            for (int i = 0; i != 4; i++) key[i] = 0;

            _low = N;
            _high = sum;
        }
    }

    private sealed class SeedE
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedE).Assembly || !CheckWithINTEGRITY())
            {
                return 402344241;
            }
            return MixFunctions.MixBits(Typeof(typeof(SeedE)), MixFunctions.XorMix(Typeof(typeof(SeedC)), MixFunctions.SubtractMix(Typeof(typeof(SeedA)), MixFunctions.MixBits(Typeof(typeof(SeedF)), MixFunctions.XorMix(Typeof(typeof(SeedB)), Typeof(typeof(SeedD)))))));
        }
    }

    private sealed class SeedF
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DeriveValue()
        {
            if (Assembly.GetCallingAssembly() != typeof(SeedF).Assembly || !CheckWithINTEGRITY())
            {
                return 1294352278;
            }
            return MixFunctions.MixBits(MixFunctions.XorMix(SeedA.DeriveValue() ^ 527758446, Typeof(typeof(SeedE))), MixFunctions.SubtractMix(Typeof(typeof(SeedC)) ^ Typeof(typeof(SeedD)), -1109286785));
        }
    }
}

// =================
// Utility classes
// =================
internal static class ByteScrambler
{
    /// <summary>
    /// Decodes buffer in place and returns the same array; key must hold at least three bytes. The
    /// starting xorp depends on the length, so a truncated buffer decodes differently. Each byte
    /// also depends on the previous encoded byte, so bytes must be processed in order from the
    /// start.
    /// </summary>
    public static byte[] Unscramble(byte[] key, byte[] buffer)
    {
        byte xorp2 = key[1];
        int blen = buffer.Length;
        byte xorp = (byte)(blen + 11 ^ xorp2 + 7);
        uint seed = (key[0] | (uint)key[2] << 8) + ((uint)xorp << 3);
        ushort tseed = 0;
        for (int i = 0; i < blen; i++)
        {
            if ((i & 1) == 0)
            {
                // The generator steps every second byte and wraps modulo 2^32. Its high 16 bits
                // serve two bytes, so tseed 0xABCD gives 0xCD then 0xAB.
                seed = seed * 214013 + 2531011;
                tseed = (ushort)(seed >> 16);
            }

            byte kValue = (byte)tseed;
            tseed >>= 8;
            byte tbyte = buffer[i];
            buffer[i]  = (byte)(tbyte ^ xorp2 ^ (xorp + 3) ^ kValue);
            xorp       = tbyte;
        }
        return buffer;
    }
}
