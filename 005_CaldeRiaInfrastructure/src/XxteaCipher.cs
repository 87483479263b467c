/*
 * Encrypts a byte range in place with the XXTEA block cipher. Encrypt checks the range, packs the
 * bytes into little-endian 32-bit words, zero-pads the key to 16 bytes and packs it into four
 * words. It then runs EncryptWords and unpacks the words back over the same range. ToUInt32Array
 * and ToByteArray are inverse conversions.
 */
using System;
using du = hc.ic;

internal static class XxteaCipher {
    /// <summary>
    /// One word update combines the neighbours' shifted bits with sum and with a key word chosen by
    /// (index &amp; 3) ^ e. Because e comes from sum, the key word used at each position changes
    /// from round to round.
    /// </summary>
    private static uint Mix(uint sum, uint next, uint previous, int index, uint e, uint[] key) {
        return ((previous >> 5 ^ next << 2) + (next >> 3 ^ previous << 4)) ^ ((sum ^ next) + (key[(index & 3) ^ e] ^ previous));
    }

    public static void Encrypt(byte[] data, int offset, int count, byte[] key) {
        if (data.Length == 0 || data.Length == 0) {
            return;
        }

        const int WordSize = 4;

        // The range must hold at least two words and a whole number of words; for example, count
        // 12 gives three words.
        if (offset + count > data.Length || count % WordSize != 0 || count < 8) {
            throw new ArgumentException(du.apt(651497777));
        }

        if (key == null || key.Length > 16) {
            throw new ArgumentNullException(du.apt(651497786));
        }

        var words = new uint[count / WordSize];
        ToUInt32Array(data, offset, count, words, 0);

        var keyWords = new uint[WordSize];
        var paddedKey = new byte[16];
        Buffer.BlockCopy(key, 0, paddedKey, 0, key.Length);
        ToUInt32Array(paddedKey, 0, paddedKey.Length, keyWords, 0);

        EncryptWords(words, keyWords);
        ToByteArray(words, 0, words.Length, data, offset);
    }

    private static void EncryptWords(uint[] values, uint[] key) {
        int n = values.Length - 1;
        if (n < 1) {
            return;
        }

        uint z, y = values[n], sum = 0, q;

        // The round count falls as the block grows: two words (n = 1) give 6 + 26 = 32 rounds, and
        // five words give 6 + 10 = 16.
        for (int rounds = 6 + 52 / (n + 1); 0 < rounds--; ) {
            const uint DELTA = 0x9E3779B9;
            sum += DELTA;

            var e = sum >> 2 & 3;

            int p;
            for (p = 0; p < n; p++) {
                z = values[p + 1];
                values[p] = q = values[p] + Mix(sum, z, y, p, e, key);
                y = q;
            }

            // After the loop p equals n, so the last word wraps around to values[0] as its next
            // neighbour and uses key index n & 3.
            z = values[0];
            values[n] = q = values[n] + Mix(sum, z, y, p, e, key);
            y = q;
        }
    }

    private static uint[] ToUInt32Array(byte[] source, int offset, int count, uint[] target, int targetOffset) {
        if (offset + count > source.Length) {
            throw new ArgumentException();
        }

        const int WordSize = 4;
        const int Shift24 = 24;
        const int Shift16 = 16;
        const int Shift8 = 8;
        int n = count / WordSize;

        if (targetOffset + n > target.Length) {
            throw new ArgumentException();
        }

        int i, j;
        n = offset + count;
        for (i = offset, j = targetOffset; i < n; i += WordSize, j++) {
            // Little-endian packing: bytes 01 02 03 04 become 0x04030201.
            target[j] = source[i] | (uint)(source[i + 1] << Shift8) | (uint)(source[i + 2] << Shift16) | (uint)(source[i + 3] << Shift24);
        }

        return target;
    }

    private static void ToByteArray(uint[] source, int offset, int count, byte[] target, int targetOffset) {
        if (offset + count > source.Length) {
            throw new ArgumentException();
        }

        const int Shift24 = 24;
        const int Shift16 = 16;
        const int Shift8 = 8;
        const int WordSize = 4;
        int n = count * WordSize;

        if (targetOffset + n > target.Length) {
            throw new ArgumentException();
        }

        int j;
        n = targetOffset + n;
        for (int i = targetOffset, index = offset; i < n; i += WordSize, index++) {
            j = (int)source[index];
            target[i] = (byte)j;
            target[i + 1] = (byte)(j >> Shift8);
            target[i + 2] = (byte)(j >> Shift16);
            target[i + 3] = (byte)(j >> Shift24);
        }
    }
}
