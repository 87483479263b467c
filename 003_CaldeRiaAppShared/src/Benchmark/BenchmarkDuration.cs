/*
 * Benchmark lengths with explicit values from 0 to 7; Immediate is an alias of Fast, so both equal
 * 0.
 */
namespace CaldeRia.App.Shared.Benchmark
{
    public enum BenchmarkDuration
    {
        Fast = 0,
        Precise = 1,
        Minutes10 = 2,
        Minutes20 = 3,
        Hour1 = 4,
        Hour2 = 5,
        Hour5 = 6,
        Hour10 = 7,
        Immediate = Fast
    }
}
