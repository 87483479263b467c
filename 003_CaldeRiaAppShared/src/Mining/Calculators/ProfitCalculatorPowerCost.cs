using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining.Calculators
{
    /// <summary>
    /// The power price per kWh that a profit profile makes effective, in BTC.
    /// </summary>
    public static class ProfitCalculatorPowerCost
    {
        public static double GetEffectivePowerCostBtc(this ProfitCalculator calculator, IProfitProfile profitProfile)
        {
            double powerCost = ObjectContainer.Get<ConfigData>().ProfitSwitchingSettings.PowerCost;
            var profile = profitProfile as ProfitProfile;
            if (profile != null && profile.OverridePowerCost)
            {
                powerCost = profile.PowerCost;
            }

            return new CoinCalculator(false).ConvertDisplayCurrencyToBtc(powerCost);
        }
    }
}
