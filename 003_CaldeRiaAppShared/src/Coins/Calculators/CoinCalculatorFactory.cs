using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Pool;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Coins.Calculators
{
    /// <summary>
    /// Shared pieces of the coin figures.
    /// </summary>
    public static class CoinCalculatorFactory
    {
        /// <summary>
        /// The pool's profit factor when the coin settings ask for pool factors on coin figures
        /// and there is a pool; 1 otherwise, leaving the figure as it is.
        /// </summary>
        public static double GetPoolFactorForCoinIfConfigured(SinglePool pool)
        {
            if (pool != null && ObjectContainer.Get<ConfigData>()?.CoinSettings?.UsePoolProfitFactorOnCoinsTab == true)
            {
                return pool.ProfitFactor;
            }
            return 1;
        }
    }
}
