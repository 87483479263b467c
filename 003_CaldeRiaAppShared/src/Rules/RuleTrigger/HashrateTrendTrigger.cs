using System;
using System.Linq;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    /// <summary>
    /// Fires for a miner whose hourly hashrate over the last hours has fallen below its hourly
    /// hashrate of the past week by at least PercentDrop percent. Miners without history in both
    /// periods never fire.
    /// </summary>
    [Serializable]
    public class HashrateTrendTrigger : RuleTriggerBase
    {
        public HashrateTrendTrigger()
        {
            PercentDrop = 10;
        }

        public HashrateTrendTrigger(HashrateTrendTrigger copy)
        {
            this.ID = copy.ID;
            this.PercentDrop = copy.PercentDrop;
        }

        public double PercentDrop { get; set; }

        public override object Clone()
        {
            return new HashrateTrendTrigger(this);
        }

        public override string GetDescription()
        {
            return Loc.GetStringParam("HashrateTrendTriggerDescription", PercentDrop);
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var trend = ObjectContainer.Get<IHashrateTrend>();
            var result = new TriggeredMinerList();

            foreach (TriggeredMiner triggeredMiner in inputList)
            {
                var current = trend.GetCurrentHashrates(triggeredMiner.Miner.ID);
                var history = trend.GetHistoryHashrates(triggeredMiner.Miner.ID);
                if (current.Count == 0 || history.Count == 0)
                {
                    continue;
                }

                double currentAverage = current.Average();
                double historyAverage = history.Average();
                if (currentAverage < historyAverage * (1 - PercentDrop / 100))
                {
                    triggeredMiner.AddMessage(Loc.GetStringParam("HashrateTrendTriggerMessage",
                        Math.Round(100 * (1 - currentAverage / historyAverage), 1)));
                    result.Add(triggeredMiner);
                }
            }

            return result;
        }
    }
}
