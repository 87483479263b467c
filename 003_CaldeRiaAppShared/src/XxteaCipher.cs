/*
 * Encrypts a byte range in place with XXTEA. Encrypt checks the range and key, packs the bytes
 * into little-endian 32-bit words and zero-pads the key to four words. EncryptBlock then runs its
 * rounds over the words, and the result is unpacked back into the same range. Mix is the mixing
 * step for every word.
 */
using System;
internal static class XxteaCipher
{
    private const uint Delta = 2654435769u;

    /// <summary>
    /// Combines the shifted neighbour words with the running sum and one key word; index &amp; 3 ^
    /// selector keeps the key index within 0..3.
    /// </summary>
    private static uint Mix(uint sum, uint next, uint previous, int index, uint selector, uint[] key)
    {
        return (previous >> 5 ^ next << 2) + (next >> 3 ^ previous << 4) ^ (sum ^ next) + (key[index & 3 ^ selector] ^ previous);
    }
    public static void Encrypt(byte[] data, int offset, int length, byte[] key)
    {
        // Null or empty data is left as it is, with no error.
        if (data == null || data.Length == 0)
        {
            return;
        }
        // The range must hold at least two whole 32-bit words, for example 8, 12 or 16 bytes.
        if (offset + length > data.Length || length % 4 != 0 || length < 8)
        {
            throw new ArgumentException(StringLookup.cfb(-1010580872));
        }
        if (key == null || key.Length > 16)
        {
            throw new ArgumentNullException(StringLookup.cfb(-1010580877));
        }
        uint[] block = new uint[length / 4];
        ToUInt32Array(data, offset, length, block, 0);
        uint[] keyWords = new uint[4];
        // Keys shorter than 16 bytes are zero-padded to four words, and longer keys were rejected
        // above.
        byte[] paddedKey = new byte[16];
        Array.Copy(key, paddedKey, key.Length);
        ToUInt32Array(paddedKey, 0, paddedKey.Length, keyWords, 0);
        EncryptBlock(block, keyWords);
        ToByteArray(block, 0, block.Length, data, offset);
    }
    private static void EncryptBlock(uint[] values, uint[] key)
    {
        int last = values.Length - 1;
        if (last < 1)
        {
            return;
        }
        uint previous = values[last];
        uint sum = 0u;
        // Fewer words get more rounds: two words give 6 + 26 = 32 rounds, and twelve words give 6
        // + 4 = 10.
        int rounds = 6 + 52 / (last + 1);
        while (rounds-- > 0)
        {
            sum += Delta;
            uint selector = sum >> 2 & 3u;
            int index;
            for (index = 0; index < last; index++)
            {
                uint next = values[index + 1];
                values[index] += Mix(sum, next, previous, index, selector, key);
                previous = values[index];
            }
            uint first = values[0];
            // After the loop, index equals last, and the last word wraps around to mix with the
            // first.
            values[last] += Mix(sum, first, previous, index, selector, key);
            previous = values[last];
        }
    }
    private static uint[] ToUInt32Array(byte[] source, int offset, int length, uint[] target, int targetOffset)
    {
        if (offset + length > source.Length)
        {
            throw new ArgumentException();
        }
        int count = length / 4;
        if (targetOffset + count > target.Length)
        {
            throw new ArgumentException();
        }
        for (int end = offset + length, position = offset; position < end; position += 4)
        {
            // Little-endian order: the first byte becomes the lowest 8 bits of each word.
            target[targetOffset + (position - offset) / 4] = source[position] | (uint)source[position + 1] << 8 | (uint)source[position + 2] << 16 | (uint)source[position + 3] << 24;
        }
        return target;
    }
    private static void ToByteArray(uint[] source, int offset, int length, byte[] target, int targetOffset)
    {
        if (offset + length > source.Length)
        {
            throw new ArgumentException();
        }
        int count = length * 4;
        if (targetOffset + count > target.Length)
        {
            throw new ArgumentException();
        }
        for (int end = targetOffset + count, position = targetOffset; position < end; position += 4)
        {
            uint value = source[(position - targetOffset) / 4 + offset];
            target[position] = (byte)value;
            target[position + 1] = (byte)(value >> 8);
            target[position + 2] = (byte)(value >> 16);
            target[position + 3] = (byte)(value >> 24);
        }
    }
}
