/*
 * Decodes Ascii85 text into bytes: every five characters from '!' to 'u' form a base-85 number,
 * most significant digit first, written as four big-endian bytes. A 'z' at a group boundary stands
 * for four zero bytes. A short final group is padded and written with its extra bytes dropped.
 */
using System;
using System.IO;

namespace ValnoTec.CaldeRia.Core.Encodings
{
    internal static class Ascii85
    {
        /// <summary>
        /// Place values of the five digit positions, indexed by tuple.
        /// </summary>
        private static readonly uint[] Pow85 = { 85 * 85 * 85 * 85, 85 * 85 * 85, 85 * 85, 85, 1 };

        /// <summary>
        /// Decodes the specified Ascii85 encoded string.
        /// </summary>
        /// <param name="input">The Ascii85 encoded string.</param>
        /// <returns>The decoded bytes.</returns>
        /// <exception cref="System.Exception">In the case if input is null or its value is invalid.</exception>
        public static byte[] Decode(string input)
        {
            if (input == null)
            {
                throw new Exception();
            }

            // The capacity is only an estimate; 'z' expansions let the stream grow past it.
            using (var output = new MemoryStream(input.Length * 4 / 5))
            {
                var tuple = 0;
                uint state = 0;
                foreach (char c in input)
                {
                    // Special zeroes case
                    if (c == 'z' && tuple == 0)
                    {
                        WriteQuad(output, state, 0);
                        continue;
                    }

                    // Whitespace, delimiters and a 'z' inside a group all fall outside this range
                    // and throw.
                    if (c < 33 || c > 117)
                    {
                        throw new Exception();
                    }

                    // The checked context throws OverflowException when a group's value exceeds
                    // the uint range, as the digit product alone can.
                    state = checked(state + Pow85[tuple] * unchecked((uint)(c - 33)));

                    tuple++;
                    if (tuple == 5)
                    {
                        WriteQuad(output, state, 0);

                        tuple = 0;
                        state = 0;
                    }
                }

                if (tuple == 1)
                {
                    throw new Exception();
                }
                // A tail of n characters is padded with 'u' digits (84) and yields n - 1 bytes;
                // for three characters, two 84s are added and WriteQuad drops two bytes.
                if (tuple > 1)
                {
                    for (int i = tuple; i < 5; i++)
                    {
                        state = checked(state + 84 * Pow85[i]);
                    }

                    WriteQuad(output, state, 5 - tuple);
                }

                return output.ToArray();
            }
        }

        /// <summary>
        /// Writes the high byte first and stops early when bytes is 3, 2 or 1; any other value
        /// writes all four.
        /// </summary>
        private static void WriteQuad(Stream ms, uint state, int bytes)
        {
            ms.WriteByte((byte)(state >> 24));
            if (bytes == 3)
            {
                return;
            }

            ms.WriteByte((byte)(state >> 16));
            if (bytes == 2)
            {
                return;
            }
            ms.WriteByte((byte)(state >> 8));
            if (bytes == 1)
            {
                return;
            }

            ms.WriteByte((byte)(state));
        }
    }
}
