/*
 * Resolves integer indices into strings stored in an embedded manifest resource and caches the
 * results in a ConcurrentDictionary. On the first miss, PowerUpString opens the resource and reads
 * an IV header. It then takes the assembly's public key token and derives a key with Sequences,
 * storing it in KeyedIndex for later calls. Each lookup maps the index to a stream offset and
 * reads a length word whose high bits carry flags. It unscrambles the bytes with a generated
 * keystream and optionally the token, expands them with DecompressFast when flagged, and builds an
 * ASCII or UTF-16 string. An entry may redirect to another index, and the reader is released once
 * the cache reaches a fixed count.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringTable
{
    private static ResourceFlags Flags;
    private static byte[] DecBuff;
    /// <summary>
    /// Cache is also the lock object guarding the shared reader, IV, key and stream position.
    /// </summary>
    private static ConcurrentDictionary<int, string> Cache;
    private static int IntBuff;
    private static int Ref;
    private static ResourceReader RscInfo;
    private static int KeyedIndex;
    private static byte[] IV;
    /// <summary>
    /// RefB gives a fixed per-entry IV length when no shared IV exists; -1 instead means each entry
    /// stores its own length.
    /// </summary>
    private static short RefB;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringTable()
    {
        int p1 = -1702040802;
        int p2 = p1 + -197917717;
        Cache = new ConcurrentDictionary<int, string>();
        IntBuff += -~~-(-~~-(-~~((p1 ^ -156071563) - p2)));
        Flags = ResourceFlags.Loaded | Flags;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int Index)
    {
        string cachedValue;
        // Cached strings are returned without taking the lock.
        if (Cache.TryGetValue(Index, out cachedValue))
            return cachedValue;

        return PowerUpString(Index, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string PowerUpString(int Index, bool register)
    {
        int p1 = -720159974;
        int p2 = p1 ^ -1064542930;
        string outString = null;  // String to return

        // The loop repeats only after a redirect, with Index replaced by the target; the retry
        // check then tries the cache for that target.
        for (bool retry = false; ; retry = true)
        {
            // Look for cached string after a redirect
            if (retry && Cache.TryGetValue(Index, out outString))
                return outString;

            int key;
            byte[] iv;
            int length;
            int flagsRaw;
            int state;
            int marker;
            int check;
            byte[] block;
            byte[] tokenKey;

            // All lookups share one stream, so seeking and reading must happen under this lock.
            lock (Cache)
            {
                // Initialize
                if (RscInfo == null)
                {
                    // Open resource stream
                    Assembly asm = Assembly.GetExecutingAssembly();
                    Ref |= 1084538268 + p1 - p2;
                    StringBuilder sb = new StringBuilder();
                    int part = -1260820407 ^ p1 ^ p2;
                    sb.Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 16)).Append((char)(byte)part);
                    part = 1696525501 - p1 - p2;
                    sb.Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 16)).Append((char)(byte)part);
                    part = p1 + 357406437 + p2;
                    sb.Append((char)(byte)part).Append((char)(byte)(part >> 8));
                    Stream s = asm.GetManifestResourceStream(sb.ToString());
                    // With no resource present, the index's decimal text is returned and RscInfo
                    // stays null, so the next miss tries to open it again.
                    if (s == null)
                        return Index.ToString();
                    RscInfo = new ResourceReader(s);

                    // Get IV
                    short ivLength = (short)(RscInfo.ReadInt16() ^ (short)(-~~-~-(-~~-~(p1 ^ -1064564229 ^ p2))));
                    // A zero shared IV length means entries carry IVs individually; the next int16
                    // then supplies their common length.
                    if (ivLength == 0)
                        RefB = (short)(RscInfo.ReadInt16() ^ (short)(-~-~-~-~~-~(357403751 + p1 + p2)));
                    else
                        IV = RscInfo.ReadBytes(ivLength);

                    // Get public key token of assembly
                    AssemblyName name = GetAssemblyName(asm);
                    DecBuff = GetPublicKeyToken(name);

                    // Build key
                    key = IntBuff;
                    key ^= 265335306 - p1 ^ p2;
                    // IntBuff contributes to the key only once; it is cleared after use.
                    IntBuff = 0;
                    int mix = (p1 ^ 325128143) + p2 ^ key;
                    int acc = mix * (-357388877 - p1 ^ p2) % (p1 + 385133727 + p2);
                    int step = -1064542885 ^ p1 ^ p2;
                    // OffsetSequence yields at most seven values, so this mixing loop is bounded.
                    foreach (int value in Sequences.OffsetSequence(acc))
                    {
                        acc ^= value - step;
                        step -= acc + 3 >> 8;
                    }

                    key ^= -356676992 - p1 - p2 + -~~-~-~-(-~~(1064543202 ^ p1 ^ p2));
                    key ^= -~~-(-~-~~(p1 + -520341784 - p2));
                    key = acc + key;
                    Ref = Ref & (-814505380 ^ p1 ^ p2) ^ 357398838 + p1 + p2;
                    KeyedIndex = key;
                    if (((int)Flags & -~~-~-~-~(-357392069 - p1 - p2)) == 0)
                        Ref = 1082954356 + p1 ^ p2;
                }
                else
                    key = KeyedIndex;

                // Error protection
                if (Ref == (p1 ^ 1064468124) + p2)
                {
                    char[] error = new char[3];
                    error[0] = (char)(-357391994 - p1 ^ p2);
                    error[1] = '0';
                    error[2] = (char)(357392138 + p1 + p2);
                    return new string(error);
                }

                // Find entry
                int position = Index ^ (p1 ^ -164747222) - p2 ^ key;
                position ^= -914775750 - p1 + p2;
                RscInfo.GetStream().Position = position;
                if (IV != null)
                    iv = IV;
                else
                {
                    short entryIvLength;
                    if (RefB == -1)
                        entryIvLength = (short)(RscInfo.ReadInt16() ^ (p1 + 357405066 ^ p2) ^ position);
                    else
                        entryIvLength = RefB;

                    if (entryIvLength == 0)
                        iv = null;
                    else
                    {
                        iv = RscInfo.ReadBytes(entryIvLength);
                        for (int i = 0; i != iv.Length; i++)
                            iv[i] ^= (byte)(KeyedIndex >> ((3 & i) << 3));
                    }
                }
                length = RscInfo.ReadInt32() ^ position ^ ~-~-(-~~-~((1313684990 ^ p1) + p2)) ^ key;

                // Redirect to another entry
                if (length == (-1082927900 - p1 | p2))
                {
                    byte[] redirect = RscInfo.ReadBytes(4);
                    Index = (-1313684989 ^ p1) - p2 ^ key;
                    // The four redirect bytes are reassembled in the order 0, 1, 2, 3 as shifts 8,
                    // 24, 0, 16, then XORed with the negated derived value.
                    Index = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -Index;
                    continue;
                }

                state = Ref;
                marker = -358929972 - p1 ^ p2;
                flagsRaw = length;
                check = state - 12;
                // Only the masked low bits give the byte count; the full word was kept in flagsRaw
                // for the ASCII, compression and no-cache bits.
                length &= (p1 ^ 796107473) + p2;
                block = RscInfo.ReadBytes(length);
                tokenKey = DecBuff;
            }

            bool isAscii = (flagsRaw & 1790091598 - p1 - p2) != 0;
            bool isCompressed = (flagsRaw & (-527672018 ^ p1 ^ p2)) != 0;
            bool noCache = (flagsRaw & p1 + 1431133874 + p2) != 0;

            // Decrypt block
            byte seedByte = iv[1];
            int count = block.Length;
            byte prev = (byte)(count + 11 ^ seedByte + 7);
            uint state32 = (iv[0] | (uint)iv[2] << 8) + ((uint)prev << 3);
            ushort rnd = 0;
            // The generator state advances on every even byte, and its 16-bit high half supplies
            // two key bytes, low then high. Each output also mixes seedByte and the previous
            // encrypted byte plus 3, so bytes must be processed in order.
            for (int i = 0; i < count; i++)
            {
                if ((i & 1) == 0)
                {
                    state32 = state32 * (uint)(-1064362285 ^ p1 ^ p2) + (uint)(-1080396887 - p1 + p2);
                    rnd = (ushort)(state32 >> 16);
                }
                byte low = (byte)rnd;
                rnd >>= 8;
                byte current = block[i];
                block[i] = (byte)(current ^ seedByte ^ prev + 3 ^ low);
                prev = current;
            }

            // This pass XORs each byte with token byte j mod 8, rotated left by 3. For example, a
            // token byte 0x81 becomes 0x0C.
            if ((tokenKey != null) != (state != marker))
            {
                for (int j = 0; j < length; j++)
                {
                    byte byteOP = tokenKey[7 & j];
                    byteOP = (byte)(byteOP << 3 | byteOP >> 5);
                    block[j] = (byte)(block[j] ^ byteOP);
                }
            }

            // Decompress
            byte[] data;
            int dataLength;
            if (!isCompressed)
            {
                data = block;
                dataLength = length;
            }
            else
            {
                // The compressed block's first four bytes hold the expanded length, with bytes 0
                // to 3 shifted by 16, 24, 0 and 8.
                dataLength = block[2] | block[0] << 16 | block[3] << 8 | block[1] << 24;
                data = new byte[dataLength];
                DecompressFast(block, 4, data);
            }

            // Build string
            if (isAscii && check == marker - 12)
            {
                char[] Buff4 = new char[dataLength];
                for (int k = 0; k < dataLength; k++)
                    Buff4[k] = (char)data[k];
                outString = new string(Buff4);
            }
            else
                outString = Encoding.Unicode.GetString(data, 0, data.Length);

            check += (p1 ^ -1064542807) - p2 + (3 & check) << 5;
            // If the check value drifts from its expected value, the decoded text is replaced by a
            // number formatted with a one-character format string.
            if (check != marker - 12 + (357392177 + p1 + p2 + (marker - 12 & 3) << 5))
            {
                int number = length + Index ^ (-1065216170 ^ p1 ^ p2) ^ check & -357390757 - p1 - p2;
                StringBuilder sb = new StringBuilder();
                sb.Append((char)(byte)(p1 + 357392138 + p2));
                outString = number.ToString(sb.ToString());
            }

            // Cache
            if (!noCache & register)
            {
                outString = string.Intern(outString);
                Cache[Index] = outString;

                // Dispose requested
                if (Cache.Count == (-357391756 - p1 ^ p2))
                {
                    lock (Cache)
                    {
                        if (RscInfo != null)
                        {
                            RscInfo.Release();
                            RscInfo = null;

                            // Unreference buffers
                            IV = null;
                            DecBuff = null;
                        }
                    }
                }
            }
            return outString;
        }
    }

    /// <summary>
    /// Expands a flag-driven LZ stream into Out until Out is full. Each flag bit, taken least
    /// significant first, selects a literal byte or a two-byte back-reference. For the pair 0x0C
    /// 0x05, the copy length is (0x0C &gt;&gt; 2) + 3 = 6 and the distance is 0x0C05 &amp; 1023 =
    /// 5, so six bytes are copied starting five back. Copies may overlap and so repeat a short run.
    /// A reference reaching before the start of Out ends decoding early, leaving the rest zero.
    /// </summary>
    private static void DecompressFast(byte[] Data, int Offset, byte[] Out)
    {
        // Decompress and build string
        int DataIndex = Offset, OutStrLenCopy = 0, SlideDict = 128, Info = 0;
        int OutStrLen = Out.Length;
        while (OutStrLenCopy < OutStrLen)
        {
            // SlideDict starts at 128, so the first shift reaches 256 and forces a flag byte to be
            // read before the first item.
            if ((SlideDict <<= 1) == 256)
            {
                SlideDict = 1;
                Info = Data[DataIndex++];
            }
            if ((Info & SlideDict) != 0)
            {
                int CpyCtr = (Data[DataIndex] >> 2) + 3;
                int CpySrc = (Data[DataIndex] << 8 | Data[DataIndex + 1]) & 1023;
                DataIndex += 2;
                int DecCopy = OutStrLenCopy - CpySrc;
                if (DecCopy < 0)
                    return;
                while (--CpyCtr >= 0 && OutStrLenCopy < OutStrLen)
                    Out[OutStrLenCopy++] = Out[DecCopy++];
            }
            else
                Out[OutStrLenCopy++] = Data[DataIndex++];
        }
    }

    /// <summary>
    /// GetName can throw in some hosts; parsing FullName gives an equivalent name in that case.
    /// </summary>
    private static AssemblyName GetAssemblyName(Assembly a)
    {
        try
        {
            return a.GetName();
        }
        catch { }
        // Return parsed ANF
        return new AssemblyName(a.FullName);
    }

    private static byte[] GetPublicKeyToken(AssemblyName n)
    {
        byte[] s = n.GetPublicKeyToken();
        // An empty token is normalized to null so that later code tests only for presence.
        if (s != null && s.Length == 0)
            s = null;
        return s;
    }

    [Flags]
    private enum ResourceFlags
    {
        None = 0,
        Loaded = 16
    }

    // Resource reader class
    private sealed class ResourceReader
    {
        /// <summary>
        /// The reader decodes integers little-endian through a reusable four-byte buffer.
        /// </summary>
        private Stream stream;
        private byte[] RIbuffer;

        public ResourceReader(Stream s)
        {
            stream = s;
            RIbuffer = new byte[4];
        }

        public Stream GetStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            ReadToBuffer(2);
            return (short)(RIbuffer[0] | RIbuffer[1] << 8);
        }

        public int ReadInt32()
        {
            ReadToBuffer(4);
            return RIbuffer[0] | RIbuffer[1] << 8 | RIbuffer[2] << 16 | RIbuffer[3] << 24;
        }

        private static void ThrowResEof()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops until num bytes have arrived and throws EndOfStreamException if the stream ends
        /// first.
        /// </summary>
        private void ReadToBuffer(int num)
        {
            int offset = 0, read;

            if (num == 1)
            {
                read = stream.ReadByte();
                if (read == -1)
                    ThrowResEof();
                RIbuffer[0] = (byte)read;
                return;
            }
            do
            {
                read = stream.Read(RIbuffer, offset, num - offset);
                if (read == 0)
                    ThrowResEof();
                offset += read;
            }
            while (offset < num);
        }

        /// <summary>
        /// Afterwards both the stream and the buffer are null, so any further read on this reader
        /// fails.
        /// </summary>
        public void Release()
        {
            Stream s = stream;
            stream = null;
            if (s != null)
                s.Close();
            RIbuffer = null;
        }

        /// <summary>
        /// Unlike ReadToBuffer, a short stream does not throw here; the array is trimmed to the
        /// bytes actually read.
        /// </summary>
        public byte[] ReadBytes(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException();
            byte[] buffer = new byte[length];
            int offset = 0;
            do
            {
                int read = stream.Read(buffer, offset, length);
                if (read == 0)
                    break;
                offset += read;
                length -= read;
            }
            while (length > 0);
            if (offset != buffer.Length)
            {
                byte[] b = new byte[offset];
                Buffer.BlockCopy(buffer, 0, b, 0, offset);
                buffer = b;
            }
            return buffer;
        }
    }
}
