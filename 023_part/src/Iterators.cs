/*
 * Chains three integer generators: YieldTest gives an endless doubling sequence, YieldTest2 mixes
 * it into values limited by a count, and YieldTest3 masks those and returns at most seven.
 */
using System.Collections.Generic;

internal static class Iterators
{
    public static IEnumerable<int> YieldTest()
    {
        var start = 1;
        while (true)
        {
            yield return start;
            start += start;
            // Sequence runs 1, 2, 4, 8, 16, 32, then restarts at 5 and doubles without end, so
            // callers must stop enumerating.
            if (start == 64)
                start = 5;
        }
    }

    public static IEnumerable<int> YieldTest2(int start)
    {
        var previous = 0;
        var current = 1;
        foreach (var item in YieldTest())
        {
            yield return current;
            start = start -1;
            // A positive start yields exactly start values; start of 3 yields three.
            if (start == 0)
                yield break;

            var x = current;

            // Addition binds tighter than ^, so both sums are computed before the XOR.
            current = x + previous + start ^ -1358275320 + item;
            previous = x;
        }
    }

    public static IEnumerable<int> YieldTest3(int start)
    {
        var remaining = 7;
        foreach (var item in YieldTest2(start))
        {
            var value = item ^ start;
            if ((value & 3) == 0)
                value ^= 2005660044;
            // Fewer than seven values come out if YieldTest2 ends first.
            remaining = remaining - 1;
            if ((value & 15) == 0)
                value ^= -1189707964;
            yield return value;
            if (remaining == 0)
                yield break;
        }
    }
}
