/*
 * Overwrites single values with fillValue, then copies each result into the volatile sink field;
 * arrays are zeroed through Array.Clear.
 */
using System;

internal static class MemoryWiper {
    static volatile int fillValue, sink;

    public static void WipeByte(ref byte value) {
        value = (byte)fillValue;
        sink = value;
    }

    public static void WipeInt32(ref int value) {
        value = fillValue;
        sink = value;
    }

    public static void WipeInt64(ref long value) {
        value = fillValue;
        // Only the low 32 bits of the overwritten value reach sink.
        sink = (int)value;
    }

    public static void WipeChar(ref char value) {
        value = (char)fillValue;
        sink = value;
    }

    public static void ClearRange(Array array, int index, int length) {
        Array.Clear(array, index, length);
    }

    /// <summary>
    /// Clears from index 0 over the length of the first dimension; a null array makes GetLength
    /// throw.
    /// </summary>
    public static void Clear(Array array) {
        ClearRange(array, 0, array.GetLength(0));
    }
}
