/*
 * Contract for estimating a pool's revenue per day at a caller-given reference hashrate.
 */
using CaldeRia.Infrastructure.Contracts.Pool;


namespace CaldeRia.App.Shared.Coins.Calculators
{
    public interface IPoolCalculator
    {
        double GetPoolRevenuePerDay(ISinglePool pool, double referenceHashrate);
    }
}
