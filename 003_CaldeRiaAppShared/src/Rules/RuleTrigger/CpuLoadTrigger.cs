/*
 * Triggers CPU miners whose average CPU load over the chosen interval is at or above LoadPercent,
 * or at or below it. Check returns nothing after a recent application start. For each miner it
 * then requires the CPU type, a valid system update and load data, and it adds a message with the
 * load to every miner it returns. The defaults are 20 percent, the 5-second interval and
 * triggering on higher load.
 */
using System;
using System.Text;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    /// <summary>
    /// One CpuEngine has CPU load for the last x seconds - trigger if higher or lower than threshold
    /// </summary>
    [Serializable]
    public class CpuLoadTrigger : RuleTriggerBase
    {
        public CpuLoadTrigger()
        {
            LoadPercent = 20;
            LoadInterval = CpuLoadInterval.Interval5Sec;
            TriggerIfHigher = true;
        }

        #region get/set

        /// <summary>
        /// x percent
        /// </summary>
        public int LoadPercent { get; set; }

        public bool TriggerIfHigher { get; set; }

        public CpuLoadInterval LoadInterval { get; set; }

        #endregion

        #region RuleTriggerBase Members

        public override string GetDescription()
        {
            // The integer value of the interval enum is passed into the localized text.
            string loadInterval = Loc.GetStringParam("CpuLoadPercentIntervalShort", (int)LoadInterval);
            string triggerIfValue = TriggerIfHigher ? Loc.GetString("IsIncreased") : Loc.GetString("IsDecreased");

            string retVal =
                Loc.GetString("CpuLoadPercent") + ", " +
                loadInterval + " " +
                triggerIfValue + " " +
                "(" + LoadPercent + "%)";

            return retVal;
        }


        public override object Clone()
        {
            return new CpuLoadTrigger
            {
                LoadInterval = LoadInterval,
                TriggerIfHigher = TriggerIfHigher,
                LoadPercent = LoadPercent
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var retVal = new TriggeredMinerList();
            var applContext = ObjectContainer.Get<IApplContext>();
            if (applContext.RecentlyStarted())
            {
                //application just started
                return retVal;
            }

            foreach (var triggeredMiner in inputList)
            {
                var miner = triggeredMiner.Miner;
                if (miner.Type != MinerType.Cpu)
                {
                    continue;
                }

                if (!miner.ValidateSystemUpdate())
                {
                    continue;
                }
                CpuAvgLoad cpuAvgLoad = miner.StatusUpdate?.SystemStatus?.CpuLoad;
                if (cpuAvgLoad == null)
                {
                    continue;
                }
                int effectiveLoad = cpuAvgLoad.GetEffectiveLoad(LoadInterval);
                // GetEffectiveLoad signals missing data for the interval with a negative number.
                if (effectiveLoad < 0)
                {
                    //no data
                    continue;
                }

                // Both bounds are inclusive. For example, with LoadPercent 20, a load of exactly
                // 20 triggers in either direction.
                bool triggers = TriggerIfHigher && effectiveLoad >= LoadPercent ||
                                !TriggerIfHigher && effectiveLoad <= LoadPercent;
                if (!triggers)
                {
                    continue;
                }
                triggeredMiner.AddMessage(Loc.GetStringColonSpace("CpuLoadPercent") + effectiveLoad + "%");

                retVal.Add(triggeredMiner);
            }

            return retVal;
        }

        #endregion
    }
}
