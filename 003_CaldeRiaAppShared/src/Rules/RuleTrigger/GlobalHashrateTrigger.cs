/*
 * Compares the summed 5-second hashrate of every known miner against a global target. The target
 * is either a fixed value with a metric prefix or a percentage of the summed ideal hashrates from
 * the miners' profiles. The trigger marks itself as global and ignores the incoming list. When the
 * condition holds, it returns every miner and logs the rounded totals.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;
using System;
using System.Text;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class GlobalHashrateTrigger : RuleTriggerBase
    {
        public GlobalHashrateTrigger()
        {
        }

        public bool TriggerIfHigher { get; set; }

        public double Value { get; set; }

        public MetricPrefix Metric { get; set; }

        public bool CompareProfile { get; set; }

        public int ProfileHashratePercentage { get; set; }

        public override string GetDescription()
        {
            string type = TriggerIfHigher ? Loc.GetString("LC_HIGHER") : Loc.GetString("LC_LOWER");
            if (CompareProfile)
            {
                type = type + " " + Loc.GetStringColonSpace("LC_PROFILE") + ProfileHashratePercentage.ToString() + "%";
            }
            else
            {
                type = type + " " + NumberFormatHelper.FormatHashRate(Value, Metric);
            }
            
            return Loc.GetString("LC_HASHRATE") + ": " + type;
        }

        public override object Clone()
        {
            return new GlobalHashrateTrigger()
            {
                TriggerIfHigher = this.TriggerIfHigher,                
                Value = this.Value,
                Metric = this.Metric,
                CompareProfile = this.CompareProfile,
                ProfileHashratePercentage = this.ProfileHashratePercentage
            };
        }

        public override bool IsGlobalTrigger()
        {
            return true;
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList retList = new TriggeredMinerList();
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                // Every miner from IMinerCollection is wrapped in a new TriggeredMiner with the
                // false flag, and the whole list is returned if the total passes.
                var miners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
                TriggeredMinerList tMiners = new TriggeredMinerList();
                double cHash = 0;
                foreach (var miner in miners)
                {
                    tMiners.Add(new TriggeredMiner(miner, false));
                    // KHash5s is scaled by 1000. A miner with no status gives null, which ?? turns
                    // into 0, because the multiplication binds before ??.
                    cHash += 1000 * miner.StatusUpdate?.MinerStatus?.KHash5s ?? 0;
                }

                double target;
                if (CompareProfile)
                {
                    double stock = 0;
                    foreach (var miner in miners)
                    {
                        stock += ProfileIdeal.GetProfileIdeal(miner).Hashrate;
                    }
                    // Example: ideal hashrates summing to 400 at 90% give a target of 360; the
                    // arithmetic is in double, so nothing is truncated.
                    target = stock * ProfileHashratePercentage / 100;
                }
                else
                {
                    // In fixed mode, Value is multiplied by the factor that UseMetricPrefix
                    // returns for Metric.
                    target = NumberFormatHelper.UseMetricPrefix(Metric) * Value;
                }
                
                // Both directions include the target, so a total equal to it fires either way.
                if ((!TriggerIfHigher && cHash <= target) ||
                   (TriggerIfHigher && cHash >= target))
                {
                    retList = tMiners;
                    Logger.LogInfo("LC_CURRENT_GLOBAL_HASHRATE: " + Math.Round(cHash, 0).ToString() + " < " + Math.Round(target,0).ToString());
                }
            }

            return retList;
        }
    }
}
