/*
 * Contract for revenue and profit per day in BTC, and for power cost in BTC or a local currency.
 * Its operations also apply global additional power usage and costs.
 */
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.App.Shared.ProfitSwitching.Profile;

namespace CaldeRia.App.Shared.Mining.Calculators
{
    public interface IProfitCalculator
    {
        /// <summary>
        /// The BTC variant takes the IProfitProfile abstraction, while the local variant takes an
        /// already effective ProfitProfile.
        /// </summary>
        double GetEffectivePowerCostBtc(IProfitProfile profile);
        double GetEffectivePowerCostLocal(ProfitProfile effectiveProfile);
        double GetPowerAfterGlobalAdditionalUsage(double powerUsage);
        CurrencyType GetPowerCostCurrencyType();
        double GetPowerCostPerDayBtc(IProfitProfile profitProfile, double power);
        double GetProfitAfterGlobalAdditionalCosts(double profitPerDayBtc);
        RevenueProfitPair ProfitForProfilePerDayBtc(MinerBase miner, string algorithm, string assumeCoin);
        /// <summary>
        /// useMinerHashrate must be given and useMinerPower defaults to true. The single-argument
        /// overload takes only the miner.
        /// </summary>
        RevenueProfitPair ProfitPerDayBtc(double revenuePerDayBtc, MinerBase miner, string algorithm,
            bool useMinerHashrate, bool useMinerPower = true);
        RevenueProfitPair ProfitPerDayBtc(MinerBase miner);
    }
}
