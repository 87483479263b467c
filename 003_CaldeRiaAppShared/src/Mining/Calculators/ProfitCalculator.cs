using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining.Calculators
{
    /// <summary>
    /// A miner's revenue per day at its current hashrate and coin, and the profit left after the
    /// power it draws, priced at the power cost of its profit profile or the global one (per kWh,
    /// in the display currency).
    /// </summary>
    public class ProfitCalculator
    {
        public RevenueProfitPair ProfitPerDayBtc(MinerBase miner)
        {
            var calculator = new CoinCalculator(false);
            double revenue = calculator.RevenuePerDayBtc(miner, miner.PrimaryAssumeCoin, miner.SecondaryAssumeCoin);
            double power = miner.GetPowerUsage();

            var config = ObjectContainer.Get<ConfigData>();
            double powerCost = config.ProfitSwitchingSettings.PowerCost;
            if (miner.ProfitProfileType == ProfitProfileType.Profile)
            {
                var profile = ObjectContainer.Get<IProfitProfileCM>()?.GetById(miner.ProfitProfileId);
                if (profile != null && profile.OverridePowerCost)
                {
                    powerCost = profile.PowerCost;
                }
            }

            double costBtc = calculator.ConvertDisplayCurrencyToBtc(power / 1000d * 24d * powerCost);
            return new RevenueProfitPair(revenue, revenue - costBtc, power, miner.PrimaryAssumeCoin?.ShortName);
        }
    }
}
