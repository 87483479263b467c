using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining.Calculators
{
    /// <summary>
    /// A miner's revenue per day at its current hashrate and coin, and the profit left after the
    /// power it draws, priced at the power cost of its profit profile or the global one (per kWh,
    /// in the display currency). The settings of this version hold no global extra costs or
    /// power, so the totals are passed on as they are.
    /// </summary>
    public class ProfitCalculator : IProfitCalculator
    {
        public RevenueProfitPair ProfitPerDayBtc(MinerBase miner)
        {
            var calculator = new CoinCalculator(false);
            double revenue = calculator.RevenuePerDayBtc(miner, miner.PrimaryAssumeCoin, miner.SecondaryAssumeCoin);
            var pair = ProfitPerDayBtc(revenue, miner, null, true);
            pair.Coin = miner.PrimaryAssumeCoin?.ShortName;
            return pair;
        }

        /// <summary>
        /// The revenue is given; the power is the miner's measured draw, or with useMinerPower off the
        /// power its profile sets for the algorithm when it sets one.
        /// </summary>
        public RevenueProfitPair ProfitPerDayBtc(double revenuePerDayBtc, MinerBase miner, string algorithm, bool useMinerHashrate, bool useMinerPower = true)
        {
            var profile = GetProfile(miner);
            double power = miner.GetPowerUsage();
            if (!useMinerPower)
            {
                var setting = profile?.AlgorithmSettingsList.Find(a => a.Algorithm == algorithm);
                if (setting != null && setting.UseCustomPower)
                {
                    power = setting.Power;
                }
            }

            return new RevenueProfitPair(revenuePerDayBtc, revenuePerDayBtc - GetPowerCostPerDayBtc(profile, power), power);
        }

        public RevenueProfitPair ProfitForProfilePerDayBtc(MinerBase miner, string algorithm, string assumeCoin)
        {
            var coin = ObjectContainer.Get<ICoinStore>()?.GetCoinByStringIdentifier(assumeCoin);
            double revenue = coin == null ? 0 : new CoinCalculator(false).RevenuePerDayBtc(miner, coin, null);
            return ProfitPerDayBtc(revenue, miner, algorithm, false, false);
        }

        public double GetPowerCostPerDayBtc(IProfitProfile profitProfile, double power)
        {
            return power / 1000d * 24d * GetEffectivePowerCostBtc(profitProfile);
        }

        public double GetEffectivePowerCostBtc(IProfitProfile profitProfile)
        {
            return new CoinCalculator(false).ConvertDisplayCurrencyToBtc(GetEffectivePowerCostLocal(profitProfile as ProfitProfile));
        }

        public double GetEffectivePowerCostLocal(ProfitProfile effectiveProfile)
        {
            if (effectiveProfile != null && effectiveProfile.OverridePowerCost)
            {
                return effectiveProfile.PowerCost;
            }
            return ObjectContainer.Get<ConfigData>().ProfitSwitchingSettings.PowerCost;
        }

        public CurrencyType GetPowerCostCurrencyType()
        {
            return new CoinCalculator(false).GetCurrencyType();
        }

        public double GetPowerAfterGlobalAdditionalUsage(double powerUsage)
        {
            return powerUsage;
        }

        public double GetProfitAfterGlobalAdditionalCosts(double profitPerDayBtc)
        {
            return profitPerDayBtc;
        }

        private static ProfitProfile GetProfile(MinerBase miner)
        {
            return miner.ProfitProfileType == ProfitProfileType.Profile ? ObjectContainer.Get<IProfitProfileCM>()?.GetById(miner.ProfitProfileId) : null;
        }
    }
}
