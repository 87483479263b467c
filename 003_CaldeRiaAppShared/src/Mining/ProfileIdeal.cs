using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Mining
{
    /// <summary>
    /// The hashrate (in H/s) and power the miner's profit profile sets for the algorithm it mines;
    /// zero when the profile or its settings for that algorithm are missing.
    /// </summary>
    public static class ProfileIdeal
    {
        public static HashRate GetProfileIdeal(MinerBase miner)
        {
            IProfitProfile profit = ObjectContainer.Get<IProfitProfileCM>().GetGenericProfile(miner.ProfitProfileId, miner.ProfitProfileType);
            string algo = miner.GetCurrentAlgorithm();
            AlgorithmSettings aSett = profit?.AlgorithmSettingsList.Find(d => d.Algorithm == algo);
            if (aSett == null)
            {
                return new HashRate();
            }

            return new HashRate(aSett.HashrateValue * NumberFormatHelper.UseMetricPrefix(aSett.Metric), MetricPrefix.None) { PowerUsage = aSett.Power };
        }
    }
}
