/*
 * Three chained lazy integer generators. PowerOfTwoSequence drives FibonacciSequence, which yields
 * at most limit values when limit is positive. OffsetSequence XOR-scrambles at most seven of those
 * values. StringTable feeds its key derivation from OffsetSequence.
 */
using System.Collections.Generic;

internal static class Sequences
{
    internal static IEnumerable<int> OffsetSequence(int limit)
    {
        int remaining = 7;
        foreach (int item in FibonacciSequence(limit))
        {
            int value = item ^ limit;
            if ((value & 3) == 0)
                value ^= 2005660044;
            remaining--;
            if ((value & 15) == 0)
                value ^= -1189707964;
            yield return value;
            if (remaining == 0)
                yield break;
        }
    }

    internal static IEnumerable<int> FibonacciSequence(int limit)
    {
        int previous = 0;
        int current = 1;
        foreach (int power in PowerOfTwoSequence())
        {
            yield return current;
            limit--;
            if (limit == 0)
                yield break;
            int last = current;
            // Addition binds tighter than XOR, so this is (last + previous + limit) XOR
            // (-1358275320 + power).
            current = last + previous + limit ^ -1358275320 + power;
            previous = last;
        }
    }

    internal static IEnumerable<int> PowerOfTwoSequence()
    {
        int value = 1;
        while (true)
        {
            yield return value;
            value += value;
            // Values run 1, 2, 4, 8, 16, 32, then 5 instead of 64, then 10, 20, 40, 80 and so on.
            // They never equal 64 again.
            if (value == 64)
                value = 5;
        }
    }
}
