/*
 * Selects the pools a benchmark uses; AllEnabledProfit is value 0 and so the default.
 */
namespace CaldeRia.App.Shared.Benchmark
{
    public enum BenchmarkPoolMode
    {
        AllEnabledProfit,
        AllProfit,
        SingleCustom
    }
}
